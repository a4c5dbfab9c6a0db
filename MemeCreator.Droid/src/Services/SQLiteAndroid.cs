/*
 * Opens a new SQLite connection on every call. The connection points to a fixed database file in
 * the app's personal documents folder and stores DateTime values as ticks.
 */
using System;
using System.IO;
using Xamarin.Forms;
using MemeCreator.Models;
using SQLite;

namespace MemeCreator.Droid.Services
{
    public class SQLiteAndroid : ISQLite
    {
        public SQLiteConnection GetConnection()
        {
            var sqliteFilename = "MemecreatorSQLite.db3";
            string libraryPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var path = Path.Combine(libraryPath, sqliteFilename);
            var conn = new SQLite.SQLiteConnection(path, storeDateTimeAsTicks: true);
            return conn;
        }
    }
}
