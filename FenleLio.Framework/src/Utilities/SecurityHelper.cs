/*
 * Computes a Base64 SHA-512 digest of one file, or of a list of files read in order as one stream.
 * Both return an empty string when there is nothing to hash.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace FenleLio.Framework.Utilities
{
  public static class SecurityHelper
  {
    public static string SHA512ChecksumFIPS(string fileName)
    {
      // An empty name or a missing file gives an empty string rather than an exception.
      if (fileName != string.Empty && File.Exists(fileName))
      {
        using (SHA512 sha512 = SHA512.Create())
        {
          int bufferSize = 65536;
          byte[] buffer = new byte[bufferSize];
          // FileShare.ReadWrite lets the file be hashed while other processes still have it open
          // for writing.
          using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
          {
            int bytesRead = 0;
            while ((bytesRead = fs.Read(buffer, 0, bufferSize)) > 0)
            {
              // Chunks of up to 64 KiB go in; no output buffer is needed because only the final
              // hash is read.
              sha512.TransformBlock(buffer, 0, bytesRead, null, 0);
            }
          }
          // An empty final block completes the digest, and Hash can only be read after this call.
          sha512.TransformFinalBlock(buffer, 0, 0);
          return SerializationHelper.ToBase64(sha512.Hash);
        }
      }
      return "";
    }

    public static string SHA512ChecksumFIPS(List<string> fileNames)
    {
      if (fileNames.Count != 0)
      {
        using (SHA512 sha512 = SHA512.Create())
        {
          int bufferSize = 65536;
          byte[] buffer = new byte[bufferSize];
          // Files are hashed as one concatenated stream, so order matters and file boundaries are
          // not marked. Each name is opened without an existence check, so a missing file throws
          // from FileStream.
          foreach (string fileName in fileNames)
          {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
              int bytesRead = 0;
              while ((bytesRead = fs.Read(buffer, 0, bufferSize)) > 0)
              {
                sha512.TransformBlock(buffer, 0, bytesRead, null, 0);
              }
            }
          }
          sha512.TransformFinalBlock(buffer, 0, 0);
          return SerializationHelper.ToBase64(sha512.Hash);
        }
      }
      return "";
    }
  }
}
