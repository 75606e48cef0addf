/*
 * Parses '|'-separated text tables loaded from Resources into rows, skipping the header row, and
 * finds a row by its first cell; ReadCSVAsync only starts the load and returns the request.
 */
using UnityEngine;

public class CSVLoader
{
    public static string[][] ReadCSV(string path)
    {
        var textFile = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        return ReadFromTextAsset(textFile);
    }
    public static ResourceRequest ReadCSVAsync(string path)
    {
        var textFileAsySyc = Resources.LoadAsync(path, typeof(TextAsset));
        return textFileAsySyc;
    }
    public static string[][] ReadFromTextAsset(TextAsset textAsset)
    {
        string[] lineArray = textAsset.text.Split("\r"[0]);
        string[][] dataArray = new string[lineArray.Length - 1][];
        for (int i = 1; i < lineArray.Length - 1; i++)
        {
            dataArray[i] = lineArray[i].Split('|');
        }
        return dataArray;
    }
    public static string[] GetDataById(int id, string[][] dataArray)
    {
        for (int i = 1; i < dataArray.Length; i++)
        {
            // Splitting on \r leaves the \n of CRLF line ends at the start of each row, so text
            // "Id|N\r\n7|B\r\n" stores row 1 with cell 0 "\n7", which id 7 is formatted to match.
            string findId = string.Format("\n{0}", id);
            if (dataArray[i][0] == findId)
            {
                return dataArray[i];

            }
        }
        throw new System.Exception("CAN NOT FIND TARGET ID : " + id);
    }
}
