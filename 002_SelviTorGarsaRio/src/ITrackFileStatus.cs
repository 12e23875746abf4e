/*
 * Progress of one file within a track, by index and count.
 */
using System;

namespace SelviTor.GarsaRio
{
    public interface ITrackFileStatus
    {
        Int32 GetTrackNumber();

        uint GetFileCount();

        uint GetFileIndex();

        string GetFileName();
    }
}
