using UnityEngine;
using System;
using System.IO;
using System.Text;

using System.Collections.Generic;

/// <summary>
/// Static helpers that read text into a list of lines; both overloads return null instead of
/// throwing when reading fails.
/// </summary>
public class FileLoader
{
	// returns the specified file's contents as a list of lines
	public static List<string> Load(string fileName)
	{
		// Any failure, such as a missing file or a bad path, falls through to the catch and yields
		// null, so callers must check for null.
		try
		{
			using (StreamReader _source = new StreamReader(fileName, Encoding.Default))
			{
				string line;
				List<string> _contents = new List<string>();

				do
				{
					// Read a line from the source file.
					line = _source.ReadLine();

					// Check to make sure the string isn't null, and then copy it.
					if (line != null)
						_contents.Add(line);
				}
				while (line != null);

				// close the file
				_source.Close();

				// File Loaded
				return _contents;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("{0}\n", e.Message);
			// Null means the read failed; an empty file gives an empty list instead.
			return null;
		}
	}



	// returns the specified resource file's contents as a list of lines
	public static List<string> Load(TextAsset file, bool ignoreComments)
	{
		try
		{
			using (StringReader _source = new StringReader(file.text))
			{
				string line;
				List<string> _contents = new List<string>();

				do
				{
					// Read a line from the source file.
					line = _source.ReadLine();

					// Check to make sure the string isn't null, and then copy it.
					if (line != null)
					{
						// Empty lines are always dropped; lines starting with "//" are dropped
						// only when ignoreComments is true.
						if ((ignoreComments && line.Length >= 2 && line[0] == '/' && line[1] == '/') || line.Length == 0)
							continue;

						_contents.Add(line);
					}
				}
				while (line != null);


				// close the file
				_source.Close();

				// File Loaded
				return _contents;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("{0}\n", e.Message);
			return null;
		}
	}
}
