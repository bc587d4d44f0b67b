/*
 * Reads zip archives from isolated storage, writes their entries back out, and builds archives
 * from folders. The archive stream comes from a constructor argument or is opened from a storage
 * path. GetFileNamesInZip walks the local file headers of that stream by hand, and GetFileStream
 * pulls one entry out of it through the Silverlight resource loader; ExtractAll combines the two
 * to unpack the archive. CreateZip and UnZip use SharpZipLib instead and get their streams from
 * their arguments. During extraction, entry names that are rooted or climb out with .. are
 * skipped. Dispose, also run by the finalizer, closes the held archive stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Resources;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using Localization;

namespace dorriVan
{
    /// <summary>
    /// Распаковка файла из памяти в изолированной память используя сжатие Zip
    /// </summary>
    public class ZipHelper : IDisposable
    {
        private Stream stream;
        private Storage stg;

        /// <summary>
        /// Создать экземпляр без архива
        /// </summary>
        public ZipHelper()
        {
            stg = Storage.I;
        }

        /// <summary>
        /// Подготовить распаковку
        /// </summary>
        /// <param name="zipFileName">Путь к архиву, включая название архива</param>
        public ZipHelper(string zipFileName)
        {
            stream = Storage.I.GetFileStream(zipFileName);
            stg = Storage.I;
        }

        /// <summary>
        /// Подготовить распаковку
        /// </summary>
        /// <param name="zipFileStream">Поток файлового архива</param>
        /// <param name="storage">Основное хранилище файлов</param>
        public ZipHelper(Stream zipFileStream, Storage storage)
        {
            stream = zipFileStream;
            stg = storage;
        }

        /// <summary>
        /// Disposes the archive stream if Dispose was never called.
        /// </summary>
        ~ZipHelper()
        {
            Dispose();
        }

        /// <summary>
        /// При реализации очистить память
        /// </summary>
        public virtual void Dispose()
        {
            if (stream != null) { stream.Dispose(); stream = null; }
        }

        /// <summary>
        /// Получить поток файла из архива
        /// </summary>
        /// <param name="filename">параметры</param>
        /// <returns>Возвращает поток выбраного файла из архива</returns>
        public Stream GetFileStream(string filename)
        {
            Stream s = null;
            Uri uri = new Uri(filename, UriKind.Relative);
            // Application.GetResourceStream reads the named entry out of the zip stream; a missing
            // entry leaves the result null.
            StreamResourceInfo info = new StreamResourceInfo(stream, null);
            StreamResourceInfo r = Application.GetResourceStream(info, uri);
            if (r != null)
            {
                s = r.Stream;
            }
            return s;
        }

        public IEnumerable<string> GetFileNamesInZip()
        {
            // A lazy iterator: the seek to the start and all reading happen only when enumeration
            // begins.
            BinaryReader reader = new BinaryReader(stream);
            stream.Seek(0, SeekOrigin.Begin);
            string name = null;
            while (ParseFileHeader(reader, out name))
            {
                yield return name;
            }
        }

        private static bool ParseFileHeader(BinaryReader reader, out string filename)
        {
            filename = null;
            // Signature of a ZIP local file header. The central directory uses a different
            // signature, so the walk stops when it reaches it.
            const int fileHeaderMagic = 0x04034B50;
            if (reader.BaseStream.Position >= reader.BaseStream.Length)
                return false;

            int headerMagic = reader.ReadInt32();
            if (headerMagic != fileHeaderMagic)
                return false;

            // Read Entry
            reader.BaseStream.Seek(14, SeekOrigin.Current);
            // The 14 skipped bytes are version, flags, method, time, date and CRC; the sizes and
            // name lengths follow in this order.
            int compressedSize = reader.ReadInt32();
            int originalSize = reader.ReadInt32();
            short fileNameLength = reader.ReadInt16();
            short extraFieldLength = reader.ReadInt16();
            // The name is decoded as characters through the reader's encoding.
            filename = new string(reader.ReadChars(fileNameLength));

            if (string.IsNullOrEmpty(filename))
                return false;

            // Move past file name and extra fields.
            reader.BaseStream.Seek(extraFieldLength + compressedSize, SeekOrigin.Current);
            // Entries with zero uncompressed size, such as folder entries, are passed over by
            // parsing the next header, so only non-empty files are yielded.
            return originalSize == 0 ? ParseFileHeader(reader, out filename) : true;
        }

        /// <summary>
        /// Распаковать архив в указанный каталог
        /// </summary>
        /// <param name="relPath">куда распаковать архив</param>
        public void ExtractAll(string relPath)
        {
            // Этап 0 - очистим каталог (безвозвратно)
            if (stg.DirectoryExist(relPath)) stg.DeleteDirectory(relPath);
            stg.CreateDirectory(relPath);
            // Этап 1 - Запросим список всех файлов внутри архива
            IEnumerable<string> FilesList = new List<string>(GetFileNamesInZip());
            // The names were copied into a list first, because the header walk and GetFileStream
            // both move the same archive stream.
            foreach (var FileName in FilesList)
            {
                // Names that are rooted, contain a drive colon or step outside the folder are
                // skipped.
                if (!IsEntryInsideFolder(FileName)) continue;
                string fullFileName = Path.Combine(relPath, FileName);
                Stream source = GetFileStream(FileName);
                stg.CreateFile(fullFileName, source);
            }
        }

        private static bool IsEntryInsideFolder(string entryName)
        {
            if (entryName == null) return false;
            if (Path.IsPathRooted(entryName) || entryName.IndexOf(':') >= 0) return false;
            // Walks the segments and counts depth. a/../b ends at 1 and passes; a/../../b reaches
            // -1 at the second .. and is rejected. Empty and . segments are ignored.
            int depth = 0;
            foreach (var part in entryName.Split('/', '\\'))
            {
                if (part == "..")
                {
                    if (--depth < 0) return false;
                }
                else if (part.Length > 0 && part != ".")
                {
                    depth++;
                }
            }
            return true;
        }

        public void CreateZip(string outPathname, string folderName, string password = null)
        {
            try
            {
                using (FileStream fsOut = Storage.I.CreateFileStream(outPathname))
                {

                    ZipOutputStream zipStream = new ZipOutputStream(fsOut);

                    // Compression level 3 on SharpZipLib's 0–9 scale; a null password writes an
                    // unencrypted archive.
                    zipStream.SetLevel(3);
                    zipStream.Password = password;
                    // folderName.Length is the prefix stripped from every path to form entry
                    // names.
                    CompressFolder(folderName, zipStream, folderName.Length);
                    zipStream.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure is only logged, and the caller gets no signal of it.
                wLogger.I.Exception = ex;
            }
        }

        private void CompressFolder(string path, ZipOutputStream zipStream, int folderOffset)
        {

            string[] files = Storage.I.GetFiles(path);

            foreach (string filename in files)
            {
                var fullName = Path.Combine(path, filename);
                // With folderOffset 4 for "data", the file data/x/y.txt gives "/x/y.txt", which
                // CleanName turns into x/y.txt.
                string entryName = fullName.Substring(folderOffset);
                entryName = ZipEntry.CleanName(entryName);
                ZipEntry newEntry = new ZipEntry(entryName);
                newEntry.DateTime = Storage.I.GetLastWriteTime(fullName).DateTime;
                // The file is opened once only to read its length, so the entry size is set before
                // PutNextEntry, and then opened again for copying.
                using (Stream fs = Storage.I.GetFileStream(fullName))
                    newEntry.Size = fs.Length;
                zipStream.PutNextEntry(newEntry);

                // Zip the file in buffered chunks
                // the "using" will close the stream even if an exception occurs
                byte[] buffer = new byte[4096];
                using (Stream fs = Storage.I.GetFileStream(fullName))
                {
                    StreamUtils.Copy(fs, zipStream, buffer);
                }
                zipStream.CloseEntry();
            }

            // Subfolders are compressed recursively with the same offset, which keeps entry paths
            // relative to the top folder.
            string[] folders = Storage.I.GetDirectories(path, "*.*");
            foreach (string folder in folders)
            {
                CompressFolder(Path.Combine(path, folder), zipStream, folderOffset);
            }
        }

        public void UnZip(Stream stream, string outputDirectory)
        {
            using (var zipInputStream = new ZipInputStream(stream))
            {
                ZipEntry ze;
                while ((ze = zipInputStream.GetNextEntry()) != null)
                {
                    // Same containment check as ExtractAll, applied to the SharpZipLib entry name.
                    if (!IsEntryInsideFolder(ze.Name)) continue;

                    if (ze.IsDirectory)
                    {
                        // For a folder entry sub/ the combined path ends in a separator, so
                        // GetDirectoryName yields outputDirectory/sub.
                        stg.CreateDirectory(Path.GetDirectoryName(Path.Combine(outputDirectory, ze.Name)));
                        continue;
                    }

                    if (ze.Name.Length > 0)
                    {
                        string relFileName = Path.Combine(outputDirectory, ze.Name);

                        string dirRel = Path.GetDirectoryName(relFileName);
                        // Parent folders are created on demand, because a file entry can arrive
                        // without a separate folder entry.
                        if (stg.DirectoryExist(dirRel) == false)
                            stg.CreateDirectory(Path.GetDirectoryName(relFileName));

                        using (FileStream streamWriter = stg.CreateFileStream(relFileName))
                        {
                            int size = 2048;
                            byte[] data = new byte[2048];
                            while (true)
                            {
                                // Read returns 0 at the end of the current entry, not of the whole
                                // archive, which ends the copy loop for this file.
                                size = zipInputStream.Read(data, 0, data.Length);
                                if (size > 0) streamWriter.Write(data, 0, size);
                                else break;
                            }
                            streamWriter.Flush();
                        }
                    }
                }
                zipInputStream.Close();
            }
        }
    }
}
