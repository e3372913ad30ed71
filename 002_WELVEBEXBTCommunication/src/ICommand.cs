/*
 * Contract for a command that supplies its raw bytes, its CmdPartIndex and its SequencdeID.
 */
using System;

namespace WELVEBEX.BTCommunication
{
    public interface ICommand
    {
        byte[] GetData();
        Int32 CmdPartIndex { get;}
        byte SequencdeID { get; }
    }
}
