/*
 * What a host composes and shows: one view plus its menu commands.
 */
using Belnonex.Common;
using System.Collections.Generic;
using System.Windows;

namespace Belnonex.Mef.Interfaces
{
    public interface IAddIn
    {
        UIElement CurrentView { get; }

        IList<Command> Commands { get; }
    }
}
