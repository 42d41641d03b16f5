/*
 * Reads a text asset from Unity Resources and splits it into rows of fields, following
 * comma-separated rules with quoted fields and doubled quotes. ReadFromResources turns the path
 * into a Resources key and returns the text. LoadFromString parses every row.
 * LoadFromStringCondition uses the same rules but keeps only rows that contain the given keys,
 * starting from the matching field. Results are appended to the caller's list as one List<string>
 * per row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class fgCSVReader {
    //read just from Resources directory
    private string[] SupportExtensions = new string[] {
        ".txt", ".html", ".htm", ".xml", ".bytes", ".json", ".csv", ".yaml", ".fnt"
    };


    /// <summary>
    /// Reads from resources.
    /// </summary>
    /// <returns>
    /// The text of the resource, or null on failure.
    /// </returns>
    /// <param name='referencePath'>
    /// Resource path.
    /// </param>
    private string ReadFromResources(string referencePath) {


        String varData = null;
        try {
            // Resources paths are relative and take no extension, so a leading slash and one known
            // extension are removed: /Table/wave.csv becomes Table/wave.
            if(referencePath.StartsWith("/")) {
                referencePath = referencePath.Substring(1);
            }
            //NOTICE : extension is optional in Unity Resources load
            for(var n = 0; n < SupportExtensions.Length; ++n) {
                if(referencePath.EndsWith(SupportExtensions[n])) {
                    referencePath = referencePath.Remove(referencePath.Length - SupportExtensions[n].Length);
                    break;
                }
            }
            TextAsset dataAsset = (TextAsset)Resources.Load(referencePath, typeof(TextAsset));
            System.IO.StringReader sr = null;
            sr = new System.IO.StringReader(dataAsset.text);
            varData = sr.ReadToEnd();
            sr.Close();
        }
        catch(System.Exception ex) {
            Debug.LogError("[FileIO] ReadFromResources : Fail : " + ex);
        }
        return varData;

    }
    
    /// <summary>
    /// Loads from file.
    /// </summary>
    /// <param name='file_name'>
    /// File_name.
    /// </param>
    /// <param name='line_reader'>
    /// Line_reader.
    /// </param>
    public void LoadFromFile(string file_name, List<List<string>> line_reader) {
        string csv_text;
		csv_text = ReadFromResources(file_name);

        LoadFromString(csv_text, line_reader);
    }

    /// <summary>
    /// Loads from string.
    /// </summary>
    /// <param name='file_contents'>
    /// File_contents.
    /// </param>
    /// <param name='line_reader'>
    /// Line_reader.
    /// </param>
    public void LoadFromString(string file_contents, List<List<string>> line_reader) {

        // line_index counts from 0 into line_reader, so rows land in the newly added lists only
        // when line_reader is passed in empty.
        int end = file_contents.Length;
        int index = 0;
        line_reader.Add(new List<string>());
        int line_index = 0;
        System.Text.StringBuilder value = new System.Text.StringBuilder(string.Empty);
        // Quotes are only markers and are never stored. Inside them, commas and newlines are kept
        // as text, and a doubled quote adds one literal quote.
        bool inside_quote = false;
        while (index < end) {

            char c = file_contents[index++];
            switch (c) {
                case '"':
                    if (inside_quote == false) {
                        inside_quote = true;
                    }
                    else {
                        if (index < end && file_contents[index] == '"') {
                            value.Append("\"");
                            ++index;
                        }
                        else {
                            inside_quote = false;
                        }
                    }
                    break;
                // Carriage returns are dropped everywhere, even inside quotes, so CRLF text parses
                // like LF text.
                case '\r':
                    break;
                case '\n':
                case ',':
                    if (inside_quote) {
                        value.Append(c);
                    }
                    else {

                        // A value is stored at a comma or newline; a final field with no trailing
                        // newline is stored after the loop.
                        line_reader[line_index].Add(value.ToString());
                        value.Length = 0;
                        // A comma as the very last character also opens a new row. The text
                        // a,"b,c" then a newline then 1 gives rows [a, b,c] and [1]. The text a
                        // followed by a newline gives [a] and an empty row.
                        if (c == '\n' || index == end) {
                            line_reader.Add(new List<string>());
                            ++line_index;
                        }
                    }
                    break;
                default:
                    value.Append(c);
                    break;
            }
        }
        // Stores a last field with no newline after it. An empty remainder is kept only when the
        // row already has fields, so a,"" gives [a, empty].
        if (value.Length > 0 || line_reader[line_index].Count > 0) {
            line_reader[line_index].Add(value.ToString());
        }
    }

    /// <summary>
    /// Loads from file with conditions.
    /// </summary>
    /// <param name='file_name'>
    /// File_name.
    /// </param>
    /// <param name='line_reader'>
    /// Line_reader.
    /// </param>
    public void LoadFromFileCondition(string file_name, List<List<string>> line_reader, List<string> wavetotallist) {
        string csv_text;
        csv_text = ReadFromResources(file_name);

        LoadFromStringCondition(csv_text, line_reader, wavetotallist);
    }

    public void LoadFromStringCondition(string file_contents, List<List<string>> line_reader, List<string> wavetotallist) {

        int end = file_contents.Length;
        int index = 0;
        int wavecount = 0; //싸우는 횟수
        // Set when a field equals the current wavetotallist entry. From then until the row ends
        // each field is kept, so fields before the match in that row are dropped.
        bool bWaveFind = false;
        line_reader.Add(new List<string>());
        int line_index = 0;
        System.Text.StringBuilder value = new System.Text.StringBuilder(string.Empty);
        bool inside_quote = false;
        while (index < end) {

            char c = file_contents[index++];
            switch (c) {
                case '"':
                    if (inside_quote == false) {
                        inside_quote = true;
                    }
                    else {
                        if (index < end && file_contents[index] == '"') {
                            value.Append("\"");
                            ++index;
                        }
                        else {
                            inside_quote = false;
                        }
                    }
                    break;
                case '\r':
                    break;
                case '\n':
                case ',':
                    if (inside_quote) {
                        value.Append(c);
                    }
                    else {

                        // Keys are searched in list order. A row holding a later key is skipped
                        // entirely while the current key has not yet been found.
                        string strWaveCount = wavetotallist[wavecount];
                        if(strWaveCount.Equals(value.ToString())) {
                            bWaveFind = true;
                        }

                        if(bWaveFind) {
                            line_reader[line_index].Add(value.ToString());
                        }
                        value.Length = 0;

                        if(c == '\n' || index == end) {
                            // A row with no match keeps the same row list, so nothing is added for
                            // it. For keys W1 and W2 and the two lines x,W1,5 and W2,7, the result
                            // is [W1,5] and [W2,7].
                            if(bWaveFind) {
                                bWaveFind = false;
                                wavecount += 1;
                                // Once every key has a row, the rest of the text is not read and
                                // the end-of-text check below is skipped.
                                if(wavecount >=wavetotallist.Count) {
                                    return;
                                }
                                line_reader.Add(new List<string>());
                                ++line_index;
                            }
                        }
                    }
                    break;
                default:
                    value.Append(c);
                    break;
            }
        }
        // At the end of the text, the last field is kept if its row already matched or if the
        // field itself equals the current key.
        if ((value.Length > 0 || line_reader[line_index].Count > 0) && (bWaveFind || wavetotallist[wavecount].Equals(value.ToString()))) {
            line_reader[line_index].Add(value.ToString());
        }
    }
}
