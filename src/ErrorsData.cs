/*
 * Holds an error's title and description plus a close callback.
 */
#region

using System;

#endregion

public class ErrorsData
{
    public string Title;
    public string Description;
    public Action CloseAction;
}
