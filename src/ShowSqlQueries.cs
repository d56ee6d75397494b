/*
 * Writes query results from an SQLite component on the same GameObject into one UI text, one row
 * per line, and can wipe the stored data. Each show method asks for at most ten rows, and the text
 * also holds the header line.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ShowSqlQueries : MonoBehaviour
{
    SQLite sql;
    [SerializeField] private Text text;
    void Start()
    {
        sql = gameObject.GetComponent<SQLite>();
        
    }

    public void ShowData(int players){
        List<string> data = sql.GetDataEntries (10, players);
        string textData = string.Empty;
        foreach (string row in data)
        {
            textData = textData + row + "\n";
        }
        text.text = textData;
    }

    public void ShowDailyTimePlayed(){
        List<string> data = sql.GetDailyTimePlayed (10);
        string textData = string.Empty;
        foreach (string row in data)
        {
            textData = textData + row + "\n";
        }
        text.text = textData;
    }

    public void DeleteData(){
        // Drops and recreates the table, which removes every saved game.
        sql.OverwriteSchema();
    }

}
