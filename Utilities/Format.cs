/*
 * Declares the numeric enumerations used in volume formatting: media kinds, cluster size, codes
 * reported to a progress callback, how progress updates combine, full or quick format, and target
 * file system.
 */
namespace Utilities
{
    public enum MediaType : int
    {
        FMIFS_FLOPPY = 8,
        FMIFS_REMOVABLE = 11,
        FMIFS_HARDDISK = 12
    }

    public enum ClusterSize: int
    {
        Default=0   
    }

    public enum CallbackCommand : int
    {
        /// <summary>
        /// The codes run in sequence from 0x0 to 0xF, and the UNKNOWN names keep their slots.
        /// </summary>
        PROGRESS = 0x0,
        DONEWITHSTRUCTURE = 0x01,
        UNKNOWN2 = 0x2,
        UNKNOWN3 = 0x3,
        UNKNOWN4 = 0x4,
        UNKNOWN5 = 0x5,
        INSUFFICIENTRIGHTS = 0x6,
        WRITEPROTECTED = 0x7,
        UNKNOWN8 = 0x8,
        UNKNOWN9 = 0x9,
        UNKNOWNA = 0xA,
        DONE = 0xB,
        UNKNOWNC = 0xC,
        UNKNOWND = 0xD,
        OUTPUT = 0xE,
        STRUCTUREPROGRESS = 0xF,
    }

    public enum UpdateProgressMode
    {
        AddValueToExistingValue,
        SetNewValueDiscardOldValue,
    }

    public enum FormatType : int
    {
        Full,
        QuickFormat,
    }

    public enum FileSystemFormat : int
    {
        FAT,
        FAT16,
        NTFS,
    }
}
