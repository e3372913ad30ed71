/*
 * Declares one query returning whether power saving mode is enabled.
 */
using System;

namespace WELVEBEX.Services.Interfaces
{
    public interface IPowerSavingModeService
    {
        Boolean IsPowerSavingModeEnabled();
    }
}
