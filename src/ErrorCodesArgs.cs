using System;
using SkyVu.Common.Enums;

/// <summary>
/// Carries one ErrorCodes value to handlers. It holds the enum's zero value until set.
/// </summary>
public class ErrorCodesArgs : EventArgs {
    // ==============
    //  Start - Public Properties
    // ==============

    /// <summary>
    /// Gets or sets the ec.
    /// </summary>
    /// <value>The ec.</value>
    public ErrorCodes ec {
        get { return errorCodes; }
        set { errorCodes = value; }
    }

    // variables to track the error codes
    private ErrorCodes errorCodes;

    // ==============
    //  End - Public Properties
    // ==============
}
