/*
 * Holds one shared static sequence of version entries, and an enum that tells CSV downloads from
 * asset downloads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GarraRel;

namespace GarraRel
{
    public static class VersionCSV
    {
        public static IEnumerable<VersionCSVStructure> versionCSV;
    }

    public enum DownloadingFileTypeEnum
    {
        CSV = 0x0000,
        Assets
    }
}
