/*
 * Declares one method returning the current version as a string.
 */
using System;

namespace WELVEBEX.Services.Interfaces
{
    public interface IVersionChecker
    {
        String GetCurrentVersion();
    }
}
