/*
 * Declares the handler signatures for property-change and property-spec events, each taking a
 * sender and event arguments.
 */
using System;
using TextControl.UI;

namespace TextControl.Common
{
    #region *** Types ***
    public delegate void PropertyChangedHandler(Object sender, PropertyChangeEventArgs e);
    public delegate void PropertySpecEventHandler(Object sender, PropertySpecEventArgs e);

    #endregion
}
