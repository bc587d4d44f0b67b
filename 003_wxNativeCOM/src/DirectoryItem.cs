/*
 * Pairs one entry's full path with its raw find data; ToString returns the entry's own name from
 * that data.
 */
using System;
using dorriVan;

namespace wxNativeCOM
{
    public class DirectoryItem
    {
        public DirectoryItem(string fullPath, WIN32_FIND_DATA raw)
        {
            FullPath = fullPath;
            RAW = raw;
        }

        public WIN32_FIND_DATA RAW { get; private set; }

        public string FullPath { get; private set; }

        public override string ToString()
        {
            return RAW.cFileName;
        }
    }
}
