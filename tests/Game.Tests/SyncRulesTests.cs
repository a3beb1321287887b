using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

// The rules the catalogue sync rests on, run in this process against a fresh data folder.
public class SyncRulesTests : IDisposable
{
    readonly string data = Path.Combine(Path.GetTempPath(), "game-rules-" + Guid.NewGuid().ToString("N"));

    public SyncRulesTests() => UnityStub.Host.PersistentDataPath = data;

    public void Dispose() => Directory.Delete(data, true);

    static int Goods() => new SqliteOPBase(true)._connection.Table<model_goods>().Count();

    // A reply in which a table has no rows (null) still saves the sync time and counts.
    [Fact]
    public void WriteToSqlSavesTheSyncWhenATableHasNoRows()
    {
        var ack = new JHTablesList.AckData { goods = new List<model_goods> { new model_goods { goods_id = 1, name = "a" } } };
        ResourceManager.Instance.WriteToSql(ack, null);
        var pm = UserDataMgr.PlayerMemory;
        Assert.False(pm.IsFirstLoadSql);
        Assert.True(pm.lastUpdateVersionTime > 0);
        Assert.Equal(1, Goods());
    }

    // An insert that fails because the table is missing creates it and writes the rows after all.
    [Fact]
    public void WriteTbDoCreatesAMissingTableAndWritesTheRows()
    {
        ResourceManager.Instance.WriteTbDo(new List<model_goods> { new model_goods { goods_id = 7, name = "b" } });
        Assert.Equal(1, Goods());
    }
}
