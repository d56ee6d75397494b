/*
 * Stores per-game results in a local SQLite file in the application data folder and reads them
 * back as text rows. Start builds the connection string and creates the table, so the other
 * methods depend on Start having run first. Each method opens and disposes its own connection and
 * shares only the path with the others. Both read methods return a header line of column names
 * joined by '|' followed by one comma-separated line per result row.
 */
using System.Data;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityEngine;

public class SQLite : MonoBehaviour
{
    /// <summary>
    /// Set only in Start; every method builds its connection from this string.
    /// </summary>
    string dbPath;
    // Start is called before the first frame update
    void Start()
    {
        dbPath = "URI=file:" + Application.dataPath + "/database.db";
        CreateSchema();
    }

    public void CreateSchema()
    {
        using (var connection = new SqliteConnection(dbPath))
        {
            connection.Open();

            using (var command = connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // IF NOT EXISTS lets this run on each start without error and keeps existing rows.
                // GetDataEntries reads columns by position, so their order here must stay in step
                // with its indexes 0 to 8.
                command.CommandText = "CREATE TABLE IF NOT EXISTS 'saved_data' ( "
                    + "  'id' INTEGER PRIMARY KEY, "
                    + "  'players' INTEGER NOT NULL, "
                    + "  'playerName' TEXT NOT NULL, "
                    + "  'finishedGame' BOOLEAN NOT NULL, "
                    + "  'score' INTEGER NOT NULL, "
                    + "  'playerDeaths' INTEGER NOT NULL, "
                    + "  'enemiesKilled' INTEGER NOT NULL, "
                    + "  'gameDuration' FLOAT NOT NULL, "
                    + "  'date' TEXT NOT NULL);"
                    ;
                command.ExecuteNonQuery();
            }
        }
    }
    /// <summary>
    /// Deletes every saved row by dropping the whole table, then rebuilds it empty.
    /// </summary>
    public void OverwriteSchema()
    {
        using (var connection = new SqliteConnection(dbPath))
        {
            connection.Open();
            using (var command = connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = "DROP TABLE IF EXISTS 'saved_data' ;";

                command.ExecuteNonQuery();
            }
        }
        // Recreated after the first connection is closed, so later inserts and reads still find
        // the table.
        CreateSchema();
    }
    public void InsertSaveData(int players, string playerName, bool finishedGame, int score, int playerDeathsDuringGame, int enemiesKilled, float gameDurationInSeconds)
    {
        using (var connection = new SqliteConnection(dbPath))
        {
            connection.Open();

            using (var command = connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // The date column comes from SQLite's DATE('NOW') as YYYY-MM-DD text, not from the
                // caller, and id is filled automatically by the integer primary key.
                command.CommandText = "INSERT INTO saved_data (players, playerName, finishedGame, score, playerDeaths, enemiesKilled, gameDuration, date)" +
                    " VALUES (@Players, @PlayerName, @Finished, @Score, @PlayerDeaths, @EnemiesKilled, @GameDuration, DATE('NOW'));";
                command.Parameters.Add(new SqliteParameter { ParameterName = "Players", Value = players });
                command.Parameters.Add(new SqliteParameter { ParameterName = "PlayerName", Value = playerName });
                command.Parameters.Add(new SqliteParameter { ParameterName = "Finished", Value = finishedGame });
                command.Parameters.Add(new SqliteParameter { ParameterName = "Score", Value = score });
                command.Parameters.Add(new SqliteParameter { ParameterName = "PlayerDeaths", Value = playerDeathsDuringGame });
                command.Parameters.Add(new SqliteParameter { ParameterName = "EnemiesKilled", Value = enemiesKilled });
                command.Parameters.Add(new SqliteParameter { ParameterName = "GameDuration", Value = gameDurationInSeconds });
                command.ExecuteNonQuery();
            }
        }
    }
    public List<string> GetDataEntries(int limit, int playerFilter)
    {
        using (var connection = new SqliteConnection(dbPath))
        {
            connection.Open();

            using (var command = connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // Keeps only games with exactly playerFilter players, highest score first, and
                // returns at most limit of them.
                command.CommandText = "SELECT * FROM saved_data WHERE players=@Players ORDER BY score DESC LIMIT @Count;";
                command.Parameters.Add(new SqliteParameter { ParameterName = "Count", Value = limit });
                command.Parameters.Add(new SqliteParameter { ParameterName = "Players", Value = playerFilter });
                List<string> array = new List<string>();
                var reader = command.ExecuteReader();
                List<string> columnNames = new List<string>();
                // SELECT * returns the nine columns in the order of the table definition, so the
                // header reads
                // id|players|playerName|finishedGame|score|playerDeaths|enemiesKilled|gameDuration|date.
                for (int i = 0; i < 9; i++)
                {
                    columnNames.Add(reader.GetName(i));
                }
                array.Add(string.Join("|", columnNames.ToArray()));

                while (reader.Read())
                {
                        // Typed reads by position follow the column order from CreateSchema.
                        int id = reader.GetInt32(0);
                        int players = reader.GetInt32(1);
                        string playerName = reader.GetString(2);
                        bool finished = reader.GetBoolean(3);
                        int score = reader.GetInt32(4);
                        int playerDeathsDuringGame = reader.GetInt32(5);
                        int enemiesKilled = reader.GetInt32(6);
                        float gameDurationInSeconds = reader.GetFloat(7);
                        string saveDate = reader.GetString(8);
                        string info = string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}]", id, players, playerName, finished, score, playerDeathsDuringGame, enemiesKilled, gameDurationInSeconds, saveDate);
                        

                        array.Add(info);
                }
                // The header is always the first entry, so a list of one item means no game
                // matched.
                return array;
            }
        }
    }
    public List<string> GetDailyTimePlayed(int limit)
    {
                using (var connection = new SqliteConnection(dbPath))
        {
            connection.Open();

            using (var command = connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // Groups games by their date text, newest day first. The limit counts days, not
                // games. For example, three games on one day lasting 60, 120 and 180 seconds give
                // a sum of 360, a count of 3 and an average of 120.
                command.CommandText = "SELECT date, SUM(gameDuration), COUNT(*), AVG(gameDuration) FROM saved_data GROUP BY date ORDER BY date DESC LIMIT @Count;";
                command.Parameters.Add(new SqliteParameter { ParameterName = "Count", Value = limit });
                List<string> array = new List<string>();
                var reader = command.ExecuteReader();
                List<string> columnNames = new List<string>();
                // The four result columns are named after their expressions, such as
                // SUM(gameDuration).
                for (int i = 0; i < 4; i++)
                {
                    columnNames.Add(reader.GetName(i));
                }
                array.Add(string.Join("|", columnNames.ToArray()));

                while (reader.Read())
                {
                        string date = reader.GetString(0);
                        // The sum and the average are read as float to match the gameDuration
                        // column.
                        float gameDuration = reader.GetFloat(1);
                        int gamesPlayed = reader.GetInt32(2);
                        float gameDurationAverage = reader.GetFloat(3);
                        string statisticsData = string.Format("{0}, {1}, {2}, {3}", date, gameDuration, gamesPlayed, gameDurationAverage);
                        

                        array.Add(statisticsData);
                }
                return array;
            }
        }
    }
}
