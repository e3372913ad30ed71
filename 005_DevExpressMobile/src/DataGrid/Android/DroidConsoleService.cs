/*
 * Writes formatted text to the console without adding a trailing newline.
 */
using System;
using DevExpress.Mobile.Core;

namespace DevExpress.Mobile.DataGrid.Android {
    public class DroidConsoleService : IConsoleService {
        void IConsoleService.Print(string format, params object[] args) {
            Console.Write(format, args);
        }
    }
}
