/*
 * Parses CSV text into a column-by-row string grid with one regex match per field, and parses
 * semicolon-separated vectors.
 */
using UnityEngine;
using System.Linq;
using System.Text.RegularExpressions;
using System;


public class CSVReader : MonoBehaviour {



	public static string[,] SplitCsvGrid (string csvText)
	{
		string[] lines = csvText.Split ("\n" [0]);
		
		// finds the max width of row
		int width = 0;
		for (int i = 0; i < lines.Length; i++)
		{
			string[] row = SplitCsvLine (lines[i]);
			width = Mathf.Max (width, row.Length);
		}
		
		// creates new 2D string grid to output to
		string[,] outputGrid = new string[width + 1, lines.Length + 1];
		for (int y = 0; y < lines.Length; y++)
		{
			string[] row = SplitCsvLine (lines [y]);
			for (int x = 0; x < row.Length; x++) 
			{
				outputGrid [x, y] = row [x];
				
				// replaces "" with " in the output
				outputGrid [x, y] = outputGrid [x, y].Replace ("\"\"", "\"");
			}
		}
		
		return outputGrid;
	}


	public static string[] SplitCsvLine(string line) 
	{
		// Each match is one field: an empty one before a comma, a quoted one with its quotes
		// stripped, or a plain run. For a,,b it yields a, an empty field, then b.
		return (from Match m in Regex.Matches(line, @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",RegexOptions.ExplicitCapture)
		     select m.Groups[1].Value).ToArray();
	}

	public static Vector3 getVector3(string rString){
		string[] temp = rString.Substring(0,rString.Length).Split(';');
		float x = Convert.ToSingle(temp[0]);
		float y = Convert.ToSingle(temp[1]);
		float z = Convert.ToSingle(temp[2]);
		Vector3 rValue = new Vector3(x,y,z);
		return rValue;
	}

}
