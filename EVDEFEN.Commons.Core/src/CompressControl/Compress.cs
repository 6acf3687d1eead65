/*
 * Compresses or decompresses a file in place with GZip. Output goes to a sibling file with a
 * ".temp" suffix, and the original is deleted and the temporary file renamed over it only after
 * every stream is closed. Either method leaves the original untouched when it has nothing to write
 * or the copy fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace EVDEFEN.Commons.Core.CompressControl
{
    public class Compress
    {
        /// <summary>
        /// Efetua a compressão de um arquivo. (O arquivo físico é alterado).
        /// </summary>
        /// <param name="filePath"></param>
        public void CompressFile(string filePath)
        {
            string fileTemp = filePath + ".temp";
            bool compressed = false;
            FileInfo fileInfo = new FileInfo(filePath);

            using (FileStream fileStream = fileInfo.OpenRead())
            {
                // Hidden files and files whose extension is ".temp" are skipped, which leaves
                // compressed false, so the file is not replaced.
                if (!(((File.GetAttributes(fileInfo.FullName) & FileAttributes.Hidden)
                                            == FileAttributes.Hidden)) && fileInfo.Extension != ".temp")
                {
                    using (FileStream fileStreamTemp = File.Create(fileTemp))
                    {
                        // The GZipStream is disposed before the temp stream, so the final
                        // compressed block and trailer are written before the file closes.
                        using (GZipStream gzipStream = new GZipStream(fileStreamTemp, CompressionMode.Compress))
                        {
                            fileStream.CopyTo(gzipStream);
                        }
                    }
                    compressed = true;
                }
            }
            // The delete and move run after the using block has closed the source stream, which
            // holds the file open while it is inside the block.
            if (compressed)
            {
                File.Delete(filePath);
                File.Move(fileTemp, filePath);
            }
        }

        public void DecompressFile(string filePath)
        {
            string fileTemp = filePath + ".temp";
            bool decompressOk = false;
            FileInfo fileInfo = new FileInfo(filePath);

            using (FileStream fileStream = fileInfo.OpenRead())
            {
                using (FileStream fileStreamTemp = File.Create(fileTemp))
                {
                    using (GZipStream gzipStream = new GZipStream(fileStream, CompressionMode.Decompress))
                    {
                        // Data that is not valid GZip makes the copy throw, and the flag is then
                        // set to true. Here true marks a failure: the temp file is deleted and the
                        // original is kept. Errors while opening either file are not caught and
                        // reach the caller.
                        try
                        {
                            gzipStream.CopyTo(fileStreamTemp);
                        }
                        catch
                        {
                            decompressOk = true;
                        }
                    }
                }
            }

            if (decompressOk == false)
            {
                File.Delete(filePath);
                File.Move(fileTemp, filePath);
            }
            else
                File.Delete(fileTemp);
        }
    }
}
