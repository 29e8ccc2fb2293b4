/*
 * Exercises the database class's record, alarm, fire-log, operation-log and unit-status queries,
 * and the two log searches, against a running PostgreSQL. Each test inserts its rows through Exec
 * using plain Npgsql. The rows carry a wall time nine hours ahead of UTC with tzn '+9', while the
 * queries take UTC bounds ten minutes either side of an event one hour in the past, so the tests
 * check the conversion between the two. Random ids and texts keep rows from earlier runs, which
 * stay in the tables, out of the asserted results. The asynchronous calls report through events
 * that the tests wait on with a ManualResetEvent.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading;
using CALRIVEX.Lib.AlarmLog;
using CALRIVEX.Lib.ClsPostgreSQL;
using CALRIVEX.Lib.OpeLogSearch;
using CALRIVEX.Lib.XML;
using Npgsql;
using Xunit;

namespace CALRIVEX.Tests
{
    /// <summary>
    /// Queries of 012 and the searches of 025 and 033 on the PostgreSQL that .ci/run starts
    /// (database ASC970DB on 127.0.0.1, schema 012_CALRIVEXLibClsPostgreSQL/schema.sql).
    /// </summary>
    public class PostgreSQLTests
    {
        private const string Host = "127.0.0.1";
        // one hour ago in UTC; stored as the unit's local time (+9) with tzn '+9'
        private static readonly DateTime EventUtc = new DateTime(DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond, DateTimeKind.Utc).AddHours(-1);
        /// <summary>
        /// The window is UTC and spans twenty minutes around the event. A row three hours earlier
        /// falls outside it.
        /// </summary>
        private static readonly DateTime From = EventUtc.AddMinutes(-10);
        private static readonly DateTime To = EventUtc.AddMinutes(10);

        private static void Exec(string sql, params object[] values)
        {
            using (var conn = new NpgsqlConnection("Host=" + Host + ";Database=ASC970DB;Username=TLProcess"))
            {
                conn.Open();
                using (var cmd = new NpgsqlCommand(sql, conn))
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        cmd.Parameters.AddWithValue("p" + i, values[i]);
                    }
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns the first ten hex digits of a new GUID, used as ids and message texts that rows
        /// from other runs are unlikely to share.
        /// </summary>
        private static string Id()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>
        /// Adds nine hours to a UTC time and sets the kind to Unspecified, giving the wall time
        /// that the rows store with tzn '+9'.
        /// </summary>
        private static DateTime Local(DateTime utc)
        {
            return DateTime.SpecifyKind(utc.AddHours(9), DateTimeKind.Unspecified);
        }

        private static ClsPostgreSQLAcc Connected()
        {
            // Uses the same host, database and user as Exec with an empty password. It fails the
            // test unless the connect returns E_SUCCESS.
            var db = new ClsPostgreSQLAcc { ServerIPAddr = Host, DBName = "ASC970DB", UserName = "TLProcess", Password = "" };
            Assert.Equal(ClsPostgreSQLAcc.E_SUCCESS, db.PostgreSQLConnect());
            return db;
        }

        /// <summary>
        /// Deleting first means sys_conf ends with exactly one UNIT_STATUS row, whatever earlier
        /// tests left behind.
        /// </summary>
        private static void UnitActive()
        {
            Exec("DELETE FROM sys_conf WHERE cfgkey = @p0", "UNIT_STATUS");
            Exec("INSERT INTO sys_conf (cfgkey, cfgval) VALUES (@p0, @p1)", "UNIT_STATUS", "ACTIVE");
        }

        [Fact]
        public void RecordDataArrivesThroughItsEvent()
        {
            // The camera number is random, between 10000 and 99998. The id asked for is "02" plus
            // the number padded to five digits, so lcam 12345 gives "0212345".
            int lcam = new Random().Next(10000, 99999);
            Exec("INSERT INTO tl_set (dvr, unit, lcam, start, fin, tzn, dst, event, format) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                "7", 2, lcam, Local(EventUtc), Local(EventUtc.AddMinutes(1)), "+9", "0", "1", "2");
            var db = new ClsPostgreSQLAcc();
            var done = new ManualResetEvent(false);
            // -99 is left in place if the event never sets a status.
            int status = -99;
            ArrayList rows = null;
            // The handler stores the result and rows, then releases done, so the test can wait up
            // to 20 seconds.
            db.onRecordDataReturn += (result, list, mode, host) => { status = result; rows = list; done.Set(); };

            Assert.Equal(ClsPostgreSQLAcc.E_SUCCESS, db.GetRecordData(new[] { "02" + lcam.ToString("00000") }, Host, From, To, ClsPostgreSQLAcc.SYNC_MODE, false));
            Assert.True(done.WaitOne(20000));
            Assert.Equal(ClsPostgreSQLAcc.E_SUCCESS, status);
            var row = (SearchResult)Assert.Single(rows);
            Assert.Equal("02" + lcam.ToString("00000"), row.CameraID);
            Assert.Equal("7", row.dvr);
            // The row stored as +9 wall time comes back as the UTC event time, so the parsed start
            // equals EventUtc.
            Assert.Equal(EventUtc, DateTime.Parse(row.start));

            // With from and to swapped, the call returns E_PARAMERR. A host under the reserved
            // .invalid name cannot resolve, so that call returns E_CONNECTIONERR.
            Assert.Equal(ClsPostgreSQLAcc.E_PARAMERR, db.GetRecordData(new[] { "0200001" }, Host, To, From, 0, false));
            Assert.Equal(ClsPostgreSQLAcc.E_CONNECTIONERR, db.GetRecordData(new[] { "0200001" }, "no-such-host.invalid", From, To, 0, false));
        }

        [Fact]
        public void AlarmDataIsFoundByIdAndUtcRange()
        {
            string id = Id();
            // Both rows share the id. The second is three hours before the event and outside the
            // window, so only the ACTIVE row should come back.
            Exec("INSERT INTO alm_set (lalm, unit, date, tzn, trigger, action, operator, dst) VALUES (@p0, 1, @p1, '+9', 'DI', 'ACTIVE', 'op1', '0')", id, Local(EventUtc));
            Exec("INSERT INTO alm_set (lalm, unit, date, tzn, trigger, action, operator, dst) VALUES (@p0, 1, @p1, '+9', 'DI', 'ACK', 'op1', '0')", id, Local(EventUtc.AddHours(-3)));
            using (ClsPostgreSQLAcc db = Connected())
            {
                ArrayList rows;
                Assert.Equal(ClsPostgreSQLAcc.E_SUCCESS, db.GetAlmData(new[] { id }, From, To, out rows));
                var row = (AlmResult)Assert.Single(rows);
                Assert.Equal("ACTIVE", row.action);
                // An empty id list is rejected with E_PARAMERR.
                Assert.Equal(ClsPostgreSQLAcc.E_PARAMERR, db.GetAlmData(new string[0], From, To, out rows));
            }
        }

        [Fact]
        public void FireLogIsReadFromTheTableOfItsKindAndFiltered()
        {
            string text = Id();
            // The two fire rows differ only in zone and source. The interlock row has area 3 and
            // point 8. One text tags all three so they can be picked out from older rows.
            Exec("INSERT INTO tfalmlog_fire (dttm, tzn, dst, fire_unit, zone, addr, textmes, source) VALUES (@p0, '+9', '0', '1', '3', '4', @p1, 'S1')", Local(EventUtc), text);
            Exec("INSERT INTO tfalmlog_fire (dttm, tzn, dst, fire_unit, zone, addr, textmes, source) VALUES (@p0, '+9', '0', '1', '5', '4', @p1, 'S2')", Local(EventUtc), text);
            Exec("INSERT INTO tfalmlog_interlock (dttm, tzn, dst, fire_unit, area, point, textmes) VALUES (@p0, '+9', '0', '1', '3', '8', @p1)", Local(EventUtc), text);
            using (ClsPostgreSQLAcc db = Connected())
            {
                ArrayList rows;
                // Kind 5 reads the fire table. Zone "3" and address "4" keep the S1 row and drop
                // the zone-5 row.
                Assert.Equal(ClsPostgreSQLAcc.E_SUCCESS, db.GetFireLogData(5, From, To, "3", "4", out rows));
                var fire = Assert.Single(rows.Cast<FireLogResult>(), r => r.textmes == text);
                Assert.Equal("S1", fire.source);

                // Kind 7 reads the interlock table with area "3" and an empty point filter. The
                // point comes back in addr_point, and source is empty because that table's insert
                // has no source column.
                Assert.Equal(ClsPostgreSQLAcc.E_SUCCESS, db.GetFireLogData(7, From, To, "3", "", out rows));
                var interlock = Assert.Single(rows.Cast<FireLogResult>(), r => r.textmes == text);
                Assert.Equal("8", interlock.addr_point);
                Assert.Equal("", interlock.source);

                // Kind 9 is not accepted and returns E_PARAMERR.
                Assert.Equal(ClsPostgreSQLAcc.E_PARAMERR, db.GetFireLogData(9, From, To, "", "", out rows));
            }
        }

        [Fact]
        public void OperationLogIsFilteredByUnitTypeOperatorAndClient()
        {
            string msg = Id();
            // Three rows share the text: unit 1 with operator 11, unit 1 with operator 12, and
            // unit 2 with operator 11. All have type 4 and controller 21.
            Exec("INSERT INTO topelog (dttm, tzn, dst, asc970_unit, opetype, operator_id, operator_name, controller_id, controller_name, monitor, camera, recorder, param, msg_id, msg_desc) " +
                 "VALUES (@p0, '+9', '0', 1, 4, 11, 'alice', 21, 'ctl21', 1, 2, 3, 'p', 'msg1', @p1)", Local(EventUtc), msg);
            Exec("INSERT INTO topelog (dttm, tzn, dst, asc970_unit, opetype, operator_id, operator_name, controller_id, controller_name, monitor, camera, recorder, param, msg_id, msg_desc) " +
                 "VALUES (@p0, '+9', '0', 1, 4, 12, 'bob', 21, 'ctl21', 1, 2, 3, 'p', 'msg1', @p1)", Local(EventUtc), msg);
            Exec("INSERT INTO topelog (dttm, tzn, dst, asc970_unit, opetype, operator_id, operator_name, controller_id, controller_name, monitor, camera, recorder, param, msg_id, msg_desc) " +
                 "VALUES (@p0, '+9', '0', 2, 4, 11, 'alice', 21, 'ctl21', 1, 2, 3, 'p', 'msg1', @p1)", Local(EventUtc), msg);
            using (ClsPostgreSQLAcc db = Connected())
            {
                ArrayList rows;
                // Unit 1, type 4, operator 11 and controller 21 together leave only the first row.
                Assert.Equal(ClsPostgreSQLAcc.E_SUCCESS, db.GetOpeLogData(From, To, 1, new[] { "4" }, new[] { "11" }, new[] { "21" }, out rows));
                var row = Assert.Single(rows.Cast<OpeLogResult>(), r => r.msgdesc == msg);
                Assert.Equal("alice", row.opename);
                Assert.Equal("1", row.unit);
                // dttm is the stored wall time, which is the UTC event plus nine hours, in "s"
                // form, for example 2000-01-01T19:30:00.
                Assert.Equal(EventUtc.AddHours(9).ToString("s"), row.dttm);

                // unit 0 is every unit
                Assert.Equal(ClsPostgreSQLAcc.E_SUCCESS, db.GetOpeLogData(From, To, 0, new[] { "4" }, new[] { "11" }, new[] { "21" }, out rows));
                // Unit 0 removes the unit filter, but operator 11 still drops the operator-12 row,
                // so two rows match.
                Assert.Equal(2, rows.Cast<OpeLogResult>().Count(r => r.msgdesc == msg));
            }
        }

        [Fact]
        public void UnitStatusIsActiveOnlyWithItsRow()
        {
            UnitActive();
            var db = new ClsPostgreSQLAcc();
            // The check is true only while the row's value is ACTIVE. It is false for STANDBY and
            // for a host that cannot be reached. The row is set back to ACTIVE at the end for the
            // search tests.
            Assert.True(db.IsStatusActive(Host));
            Exec("UPDATE sys_conf SET cfgval = @p0 WHERE cfgkey = @p1", "STANDBY", "UNIT_STATUS");
            Assert.False(db.IsStatusActive(Host));
            Assert.False(db.IsStatusActive("no-such-host.invalid"));
            UnitActive();
        }

        [Fact]
        public void AlarmLogSearchEndsWithTheRowsAsCsv()
        {
            UnitActive();
            string id = Id();
            Exec("INSERT INTO alm_set (lalm, unit, date, tzn, trigger, action, operator, dst) VALUES (@p0, 1, @p1, '+9', 'DI', 'ACTIVE', 'op1', '0')", id, Local(EventUtc));
            var search = new ClsAlarmlog();
            // The alarm list XML gives the logical id a source name and type fields, which the
            // expected CSV line shows beside the alarm's action.
            search.SetAlarmInfoXml(new ResultDat
            {
                XmlData = "<AlarmList><Alarm LogicalID='" + id + "' SrcName='Door 1' SrcType='2' SrcDevType='3' SrcLID='5'/></AlarmList>"
            });
            var done = new ManualResetEvent(false);
            ClsAlarmlog.SearchEndArg end = null;
            search.onAlarmlogSearchEnd += arg => { end = arg; done.Set(); };

            // The same host is passed twice, and Count is still 1.
            Assert.Equal(0, search.StartSearch(new[] { Host, Host }, new ArrayList { id }, From, To, 4));
            Assert.True(done.WaitOne(20000));
            Assert.Equal(1, end.Count);
            // The CSV time is the stored wall time, not UTC, in "s" form, and the line ends with
            // \r\n.
            Assert.Equal(Local(EventUtc).ToString("s") + ",Door 1,ACTIVE,3,0400005\r\n", end.Result);
        }

        [Fact]
        public void OperationLogSearchEndsWithTheRowsAsXml()
        {
            UnitActive();
            string msg = Id();
            // The operator filter uses this random id, so rows from earlier runs do not raise the
            // count.
            int operatorId = new Random().Next(1000, 1000000);
            Exec("INSERT INTO topelog (dttm, tzn, dst, asc970_unit, opetype, operator_id, operator_name, controller_id, controller_name, monitor, camera, recorder, param, msg_id, msg_desc) " +
                 "VALUES (@p0, '+9', '0', 1, 6, @p2, 'carol', 41, 'ctl41', 1, 2, 3, 'p', 'msg2', @p1)", Local(EventUtc), msg, operatorId);
            var search = new ClsOpeLogSearch();
            // The search takes the same host twice, unit 1, type 6, the random operator and
            // controller 41. All are set before StartSearch.
            search.SetSearchParam(new[] { Host, Host }, 1, new ArrayList { "6" }, new ArrayList { operatorId.ToString() }, new ArrayList { "41" });
            var done = new ManualResetEvent(false);
            ClsOpeLogSearch.SearchEndArg end = null;
            search.onOpelogSearchEnd += arg => { end = arg; done.Set(); };

            Assert.Equal(0, search.StartSearch(From, To));
            Assert.True(done.WaitOne(20000));
            Assert.Equal(1, end.Count);
            // The result is an XML document with one LogItem element per row, and exactly one is
            // expected here.
            var item = Assert.Single(System.Xml.Linq.XDocument.Parse(end.Result).Root.Elements("LogItem"));
            Assert.Equal("carol", (string)item.Attribute("OpeName"));
            Assert.Equal(msg, (string)item.Attribute("MsgDesc"));
        }
    }
}
