/*
 * Writes a list of lines to a file and creates its folder first. An existing file is overwritten.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
public class WriteTempFileUtils : MonoBehaviour
{
	public static void WriteFile(string fileName, List<string> lines)
	{
		CreateDirectory(ExtractDirectory(fileName));
		using (StreamWriter writer = new StreamWriter(fileName))
		{
			writer.AutoFlush = true;
			foreach (string line in lines)
            {
				writer.WriteLine(line);
			}
		}
	}
	public static void CreateDirectory(string directory)
	{
		if (!Directory.Exists(directory))
				Directory.CreateDirectory(directory);
	}
	public static string ExtractDirectory(string fileName)
	{
		// Only '/' counts as a separator. A name with no '/' makes LastIndexOf return -1, and
		// Substring then throws.
		return fileName.Substring(0,fileName.LastIndexOf("/"));
	}
}
