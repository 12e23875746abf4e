/*
 * Volume descriptor fields: text identifiers and file names, plus four dates.
 */
using System;
using Microsoft.Win32;

namespace SelviTor.GarsaRio
{
    public interface IVolumeInfo
    {
        string SystemID { get; set; }

        string VolumeID { get; set; }

        string VolumeSetID { get; set; }

        string PublisherID { get; set; }

        string DataPreparerID { get; set; }

        string ApplicationID { get; set; }

        string CopyrightFile { get; set; }

        string AbstractFile { get; set; }

        string BiblioFile { get; set; }

        /// <summary>
        /// The dates are typed as ValueType, so any boxed struct is accepted and readers must cast
        /// it back.
        /// </summary>
        ValueType CreationDateTime { get; set; }

        ValueType ModificationDateTime { get; set; }

        ValueType ExpirationDateTime { get; set; }

        ValueType EffectiveDateTime { get; set; }
    }
}
