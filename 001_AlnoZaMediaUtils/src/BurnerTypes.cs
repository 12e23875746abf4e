/*
 * Turns a GarsaRio media type into a DiscInfo with a display name, a capacity in bytes and a group
 * index, all inside one static switch. Capacities come from the size constants scaled by 1024 per
 * unit. The ROM types, no media and any unlisted value get capacity 0. Group indexes are 0 for
 * CDs, 1 for single-layer DVDs, 2 for dual-layer DVDs and 3 for Blu-ray, with -1 for no media and
 * -2 for DVD-RAM and unknown types.
 */
using System;

using SelviTor.GarsaRio;

namespace AlnoZa.MediaUtils
{
    /// <summary>
    /// Maps the disc types reported by GarsaRio to a display name, a byte capacity and a small
    /// group index shared by discs of the same family.
    /// </summary>
    public class BurnerTypes
    {
        // CD size is in Megabytes, DVD and BD sizes are in Gigabytes
        public const int CD_SIZE = 703;
        /// <summary>
        /// Kept as a double so fractional gigabytes survive the scaling: 4.37 × 1024 × 1024 × 1024
        /// gives about 4,692,251,771 bytes.
        /// </summary>
        public const double DVD_SIZE = 4.37;
        public const double DL_DVD_SIZE = 7.95;
        public const double BD_SIZE = 23.28;

        /// <summary>
        /// A value type, so each call returns its own copy; Capacity holds bytes as a double, and 0
        /// means no usable size.
        /// </summary>
        public struct DiscInfo
        {
            public double Capacity { get; set; }
            public String Name { get; set; }
            public long TypeIndex { get; set; }
        }

        public static DiscInfo GetDiscTypeInfo(IDiscInfo.eMediaType type)
        {
            // Every case, the default included, sets all three members, so the struct's zero
            // defaults never reach the caller.
            DiscInfo discInfo = new DiscInfo();

            switch (type)
            {
                case IDiscInfo.eMediaType.mtCDROM:
                    discInfo.Name = "CD-ROM";
                    discInfo.Capacity = 0;
                    discInfo.TypeIndex = 0;

                    break;

                case IDiscInfo.eMediaType.mtCDR:
                    discInfo.Name = "CD-R";
                    // CD_SIZE is an int, so 703 × 1024 × 1024 = 737,148,928 is computed in int
                    // arithmetic before widening to double; the constant must stay below 2048 for
                    // the product to fit.
                    discInfo.Capacity = CD_SIZE * 1024 * 1024;
                    discInfo.TypeIndex = 0;

                    break;

                case IDiscInfo.eMediaType.mtCDRW:
                    discInfo.Name = "CD-RW";
                    discInfo.Capacity = CD_SIZE * 1024 * 1024;
                    discInfo.TypeIndex = 0;

                    break;

                case IDiscInfo.eMediaType.mtDVDROM:
                    discInfo.Name = "DVD-ROM";
                    discInfo.Capacity = 0;
                    discInfo.TypeIndex = 1;

                    break;

                case IDiscInfo.eMediaType.mtDVDRAM:
                    discInfo.Name = "DVD-RAM";
                    // Uses an inline literal instead of one of the constants and takes group -2,
                    // the same index as the default case.
                    discInfo.Capacity = 9.4 * 1024 * 1024 * 1024;
                    discInfo.TypeIndex = -2;

                    break;

                case IDiscInfo.eMediaType.mtDVDR:
                    discInfo.Name = "DVD-R";
                    discInfo.Capacity = DVD_SIZE * 1024 * 1024 * 1024;
                    discInfo.TypeIndex = 1;

                    break;

                case IDiscInfo.eMediaType.mtDVDRW:
                    discInfo.Name = "DVD-RW";
                    discInfo.Capacity = DVD_SIZE * 1024 * 1024 * 1024;
                    discInfo.TypeIndex = 1;

                    break;

                case IDiscInfo.eMediaType.mtDVDR_DUAL:
                    discInfo.Name = "DVD-R Dual Layer";
                    discInfo.Capacity = DL_DVD_SIZE * 1024 * 1024 * 1024;
                    discInfo.TypeIndex = 2;

                    break;

                case IDiscInfo.eMediaType.mtDVDPRW:
                    discInfo.Name = "DVD+RW";
                    discInfo.Capacity = DVD_SIZE * 1024 * 1024 * 1024;
                    discInfo.TypeIndex = 1;
                    
                    break;

                case IDiscInfo.eMediaType.mtDVDPR:
                    discInfo.Name = "DVD+R";
                    discInfo.Capacity = DVD_SIZE * 1024 * 1024 * 1024;
                    discInfo.TypeIndex = 1;
                    
                    break;

                case IDiscInfo.eMediaType.mtDVDPR_DUAL:
                    discInfo.Name = "DVD+R Dual Layer";
                    discInfo.Capacity = DL_DVD_SIZE * 1024 * 1024 * 1024;
                    discInfo.TypeIndex = 2;

                    break;

                case IDiscInfo.eMediaType.mtBDR:
                    discInfo.Name = "BD-R (Blu-Ray)";
                    discInfo.Capacity = BD_SIZE * 1024 * 1024 * 1024;
                    discInfo.TypeIndex = 3;
                    
                    break;

                case IDiscInfo.eMediaType.mtBDRE:
                    discInfo.Name = "BD-RE (Blu-Ray)";
                    discInfo.Capacity = BD_SIZE * 1024 * 1024 * 1024;
                    discInfo.TypeIndex = 3;

                    break;

                case IDiscInfo.eMediaType.mtBDROM:
                    discInfo.Name = "BD-ROM (Blu-Ray)";
                    discInfo.Capacity = 0;
                    discInfo.TypeIndex = 3;

                    break;

                // -1 keeps an empty drive apart from unrecognised media, which falls to -2 below.
                case IDiscInfo.eMediaType.mtNOT_LOADED:
                    discInfo.Name = "No Media";
                    discInfo.Capacity = 0;
                    discInfo.TypeIndex = -1;

                    break;

                default:

                    discInfo.Name = "Unknown Media";
                    discInfo.Capacity = 0;
                    discInfo.TypeIndex = -2;
                    
                    break;
            }

            return discInfo;
        }
    }
}
