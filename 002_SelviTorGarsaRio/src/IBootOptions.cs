using System;
namespace SelviTor.GarsaRio
{
    /*
     *      IBootOptions
     *      ============
     *      Provides access to the boot image (a file on the optical media) that a computer
     *      can load and execute. The current implementation is based on the,
     *      "El Torito - Bootable CD-ROM Format Specification," dated January 25, 1995,
     *      Version 1.0 industry standard for CD-ROMs.
     */
    public interface IBootOptions
    {
        /// <summary>
        /// The numeric values are fixed because the platform is stored as a number in the boot
        /// record.
        /// </summary>
        public enum eBootPlatform
        {

            // 80x86-Based Computer
            btpPC80_86 = 0,

            // PowerPC-Based Computer
            btpPowerPC = 1,

            // Macintosh
            btpMac = 2,

        };

        // Media Type Emulation
        public enum eMediaTypeEmulation
        {
            // No Emulation
            mteNoEmulation = 0,

            // 1.20 MB floppy
            mteFloppy1_20MB = 1,

            // 1.44 MB floppy
            mteFloppy1_44MB = 2,

            // 2.88 MB floppy
            mteFloppy2_88MB = 3,

            // Hard Disk
            mteHardDisc = 4
        };

        eBootPlatform BootPlatform
        {
            get;
            set;
        }

        eMediaTypeEmulation MediaTypeEmulation
        {
            get;
            set;
        }

        /// <summary>
        /// A 16-bit segment value for the place where the boot image is loaded on x86.
        /// </summary>
        ushort LoadSegmentWord
        {
            get;
            set;
        }

        /// <summary>
        /// The count of sectors loaded at boot, capped at 65535 by the ushort type.
        /// </summary>
        ushort SectorCount
        {
            get;
            set;
        }

        byte PartitionType
        {
            get;
            set;
        }

        string BootFilePath
        {
            get;
            set;
        }
    }
}
