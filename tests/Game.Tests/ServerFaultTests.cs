/*
 * Checks how the client's storage and network layers handle edge cases. SQLiteTableUtil must build
 * every declared index and must build a table with no key column, and double and bool parameters
 * must survive a round trip. The server wrapper must close its connecting panel after failed calls
 * and must not stall frames while its status check waits. The network tests point
 * ServerInfo.APIHost at a host that only fails. Each restores the shared server's hosts through
 * TestEnv.UseServer in a finally block, so later tests reach it again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using Belrador.System.API;
using UnityEngine;
using Xunit;

public class ServerFaultTests
{
    [Fact]
    public void EveryIndexOfATableIsCreated()
    {
        var table = new SQLiteTableUtil<object>("fault_index",
            new List<SQLiteTableUtil<object>.ColumnInfo>
            {
                new SQLiteTableUtil<object>.ColumnInfo { Name = "code", ColumnType = SQLiteTableUtil<object>.ColType.Text, IsPrimaryKey = true },
                new SQLiteTableUtil<object>.ColumnInfo { Name = "a", ColumnType = SQLiteTableUtil<object>.ColType.Integer },
                new SQLiteTableUtil<object>.ColumnInfo { Name = "b", ColumnType = SQLiteTableUtil<object>.ColType.Integer },
            },
            new List<SQLiteTableUtil<object>.IndexInfo>
            {
                new SQLiteTableUtil<object>.IndexInfo { Columns = new[] { "a" } },
                new SQLiteTableUtil<object>.IndexInfo { IsUnique = true, Columns = new[] { "a", "b" } },
            });
        // Drops any table left by an earlier run, so CreateTable builds it fresh along with its
        // indexes.
        table.DropTable();
        table.CreateTable();
        const string sql = "SELECT name FROM sqlite_master WHERE type = 'index' AND name = ?";
        // The asserted names join "index", the table name and the index's columns with
        // underscores, so the two-column index is index_fault_index_a_b.
        Assert.True(SQLiteUtil.IsExists(sql, "index_fault_index_a"));
        Assert.True(SQLiteUtil.IsExists(sql, "index_fault_index_a_b"));
        table.DropTable();
    }

    [Fact]
    public void ATableWithNoKeyColumnIsCreated()
    {
        var table = new SQLiteTableUtil<object>("fault_keyless",
            new List<SQLiteTableUtil<object>.ColumnInfo>
            {
                new SQLiteTableUtil<object>.ColumnInfo { Name = "a", ColumnType = SQLiteTableUtil<object>.ColType.Integer },
            });
        table.DropTable();
        table.CreateTable();
        Assert.True(table.IsTableExists());
        table.DropTable();
    }

    [Fact]
    public void DoubleAndBoolValuesAreBoundAsTheyAre()
    {
        SQLiteUtil.Execute("DROP TABLE IF EXISTS fault_bind");
        SQLiteUtil.Execute("CREATE TABLE fault_bind (d REAL, b INTEGER)");
        // Binds 1.5 and true as parameters, and reads them back with the typed getters to check
        // that neither value is converted on the way.
        SQLiteUtil.Execute("INSERT INTO fault_bind (d, b) VALUES (?, ?)", 1.5, true);
        var rows = SQLiteUtil.Find("SELECT * FROM fault_bind", null,
            qr => Tuple.Create(SQLiteTableUtil<object>.GetDouble(qr, "d"), SQLiteTableUtil<object>.GetBoolean(qr, "b"))).ToArray();
        SQLiteUtil.Execute("DROP TABLE fault_bind");
        Assert.Equal(new[] { Tuple.Create(1.5, true) }, rows);
    }

    [Fact]
    public void TheConnectingPanelClosesAfterThreeNetworkFailures()
    {
        Login.Start();
        Login.Call<UserNewPlayResponse>(Server.Instance.UserNewPlay);
        // The extra path makes every API call fail while the shared server keeps running for the
        // tests that follow.
        ServerInfo.APIHost = TestEnv.Host + "/down";
        try
        {
            Tuple<string, int> error = Login.Call<Tuple<string, int>>(cb =>
                Server.Instance.UserRegist("Tester", "PRI_000", "", res => cb(null), (msg, code) => cb(Tuple.Create(msg, code))));
            Assert.Equal(-1, error.Item2);
            // m_connecting is private, so it is read by reflection.
            var panel = (GameObject)typeof(Server).GetField("m_connecting", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Server.Instance);
            Assert.False(panel.activeSelf);
        }
        finally
        {
            // The server is already started, so this only sets APIHost and CDNHost back to it.
            TestEnv.UseServer();
        }
    }

    [Fact]
    public void FramesGoOnWhileTheStatusCheckAfterANetworkFailureWaits()
    {
        Login.Start();
        Login.Call<UserNewPlayResponse>(Server.Instance.UserNewPlay);
        // An API host whose calls fail and whose alive check answers after two seconds.
        int port = TestEnv.FreePort();
        HttpListener host = new HttpListener();
        host.Prefixes.Add("http://127.0.0.1:" + port + "/");
        host.Start();
        bool aliveAsked = false;
        // Answers every request with status 500, so each API call fails. The alive check is
        // flagged before its two-second wait, so a frame that blocks on it cannot finish before
        // the flag is set.
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    HttpListenerContext ctx = host.GetContext();
                    if (ctx.Request.Url.AbsolutePath.EndsWith("/alive"))
                    {
                        aliveAsked = true;
                        Thread.Sleep(2000);
                    }
                    ctx.Response.StatusCode = 500;
                    ctx.Response.Close();
                }
            }
            catch (Exception)
            {
            }
        }) { IsBackground = true }.Start();
        ServerInfo.APIHost = "http://127.0.0.1:" + port;
        try
        {
            Server.Instance.UserRegist("Tester", "PRI_000", "", res => { }, (msg, code) => { });
            long longest = 0;
            Stopwatch clock = Stopwatch.StartNew();
            // The loop stops as soon as the alive check is asked. A frame that waited on that
            // check would measure about 2000 ms, above the 1000 ms limit below.
            while (!aliveAsked && clock.ElapsedMilliseconds < 20000)
            {
                Stopwatch frame = Stopwatch.StartNew();
                FrameLoop.Step();
                longest = Math.Max(longest, frame.ElapsedMilliseconds);
                Thread.Sleep(1);
            }
            Assert.True(aliveAsked);
            Assert.True(longest < 1000, "a frame waited " + longest + " ms");
        }
        finally
        {
            // Stops the listener so its thread exits, then restores the shared server.
            host.Stop();
            TestEnv.UseServer();
        }
    }
}
