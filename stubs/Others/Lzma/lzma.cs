// Stand-in for the LZMA native plugin (global static class lzma): compresses a file into another and back; 1 means OK.
// There is no LZMA codec in .NET, so the files are written with Brotli behind a small header of this stand-in; files
// compressed by the original plugin are not recognised (the decode answers an error code).
using System;
using System.IO;
using System.IO.Compression;

public static class lzma
{
    static readonly byte[] Magic = { (byte)'L', (byte)'Z', (byte)'S', (byte)'B' };

    public static int LzmaUtilEncode(string inFile, string outFile)
    {
        try
        {
            using (FileStream input = File.OpenRead(inFile))
            using (FileStream output = File.Create(outFile))
            {
                output.Write(Magic, 0, Magic.Length);
                using (var brotli = new BrotliStream(output, CompressionLevel.Optimal))
                    input.CopyTo(brotli);
            }
            return 1;
        }
        catch (IOException) { return -1; }
        catch (UnauthorizedAccessException) { return -1; }
    }

    public static int LzmaUtilDecode(string inFile, string outFile)
    {
        try
        {
            using (FileStream input = File.OpenRead(inFile))
            {
                var header = new byte[Magic.Length];
                if (input.Read(header, 0, header.Length) != header.Length) return -2;
                for (int i = 0; i < Magic.Length; i++)
                    if (header[i] != Magic[i]) return -2;
                using (FileStream output = File.Create(outFile))
                using (var brotli = new BrotliStream(input, CompressionMode.Decompress))
                    brotli.CopyTo(output);
            }
            return 1;
        }
        catch (IOException) { return -1; }
        catch (UnauthorizedAccessException) { return -1; }
        catch (InvalidDataException) { return -2; }
    }
}
