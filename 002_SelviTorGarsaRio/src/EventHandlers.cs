/*
 * Delegate signatures for callbacks about audio/video status, erase errors and status, data image
 * file verification, per-track file status and warnings, and write errors and status; each
 * receives the raising object and a typed event-args instance.
 */
using Microsoft.Win32;

namespace SelviTor.GarsaRio
{
    public delegate void OnAVStatusEventHandler(object sender, OnAVStatusEventArgs e);

    public delegate void OnEraseErrorEventHandler(object sender, OnEraseErrorEventArgs e);

    public delegate void OnEraseStatusEventHandler(object sender, OnEraseStatusEventArgs e);

    /// <summary>
    /// The three verification delegates take DataImage_-prefixed argument types, unlike the other
    /// handlers, so they are not interchangeable with them.
    /// </summary>
    public delegate void OnFileVerifyCompleteEventHandler(object sender, DataImage_OnFileVerifyCompleteEventArgs e);

    public delegate void OnFileVerifyEventHandler(object sender, DataImage_OnFileVerifyEventArgs e);

    public delegate void OnFileVerifyStartEventHandler(object sender, DataImage_OnFileVerifyStartEventArgs e);

    public delegate void OnTrackFileStatusEventHandler(object sender, OnTrackFileStatusEventArgs e);

    public delegate void OnTrackFileWarningEventHandler(object sender, OnTrackFileWarningEventArgs e);

    public delegate void OnWriteErrorEventHandler(object sender, OnWriteErrorEventArgs e);

    public delegate void OnWriteStatusEventHandler(object sender, OnWriteStatusEventArgs e);
}
