using System.Collections.Generic;
using System.IO;
using SQLite4Unity3d;
using UnityEngine;

/// <summary>
/// Opens the app's database, in the "db" folder under persistentDataPath.
/// </summary>
public class SqliteOPBase
{
    public static string DbName = "data.db";

    public SQLiteConnection _connection;

    /// <summary>
    /// create makes the folder and the file when they are missing; otherwise an existing file is
    /// opened for reading and writing.
    /// </summary>
    public SqliteOPBase(bool create)
    {
        string dir = Path.Combine(Application.persistentDataPath, UTool.Directory_Db);
        if (create)
        {
            Directory.CreateDirectory(dir);
        }
        SQLiteOpenFlags flags = create ? SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create : SQLiteOpenFlags.ReadWrite;
        _connection = new SQLiteConnection(Path.Combine(dir, DbName), flags);
    }

    /// <summary>
    /// Creates the table of T, or adds the columns it lacks; the list only names the type.
    /// </summary>
    public void CreatTable<T>(List<T> list)
    {
        _connection.CreateTable<T>();
    }
}
