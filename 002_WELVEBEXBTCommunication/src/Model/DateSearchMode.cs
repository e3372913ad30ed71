/*
 * Internal enum that picks the comparison direction for a date search; LessThan is the zero
 * default.
 */
namespace WELVEBEX.BTCommunication.Model
{
    enum DateSearchMode
    {
        LessThan, 
        GreaterThan
    }
}
