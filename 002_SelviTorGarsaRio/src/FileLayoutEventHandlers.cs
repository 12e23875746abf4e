/*
 * Delegate types for file-layout events: five item events take FileLayout_DataItemEventArgs, the
 * replace-file event takes FileLayout_ItemReplaceFileEventArgs, and the reset event takes
 * ImageIDEventArgs.
 */
namespace SelviTor.GarsaRio
{
    public delegate void FileLayout_OnItemAddedEventHandler(object sender, FileLayout_DataItemEventArgs e);

    public delegate void FileLayout_OnItemEnumEventHandler(object sender, FileLayout_DataItemEventArgs e);

    public delegate void FileLayout_OnItemImagePathChangedEventHandler(object sender, FileLayout_DataItemEventArgs e);

    public delegate void FileLayout_OnItemRemovedEventHandler(object sender, FileLayout_DataItemEventArgs e);

    public delegate void FileLayout_OnItemRenamedEventHandler(object sender, FileLayout_DataItemEventArgs e);

    /// <summary>
    /// ManagedEventHandler reads this args' replace flag back after the call and returns it to the
    /// native caller.
    /// </summary>
    public delegate void FileLayout_OnItemReplaceFileEventHandler(object sender, FileLayout_ItemReplaceFileEventArgs e);

    public delegate void FileLayout_OnLayoutResetEventHandler(object sender, ImageIDEventArgs e);
}
