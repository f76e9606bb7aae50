
/*
 * Runs the non-WPF parts of table layout, golf rooms, prepaid orders that follow tables, web menu
 * orders, external delivery orders, downloaded receipt patterns and address splitting, calling
 * them the way the screens and message handlers do. Each fact works on its own
 * PosDatabase.Fresh(). Small helpers read a section's tables in use and copy a Table or GolfTable
 * row into the TableInfo the update methods take, so a fact can change one field and save the rest
 * unchanged. The golf unlock fact needs the server, so it runs inside a PosConfig start with the
 * local server on port 18080. The message and address facts use no database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVTELIN.Common;
using EVTELIN.Common.DllApi;
using EVTELIN.Common.Utility;
using Newtonsoft.Json;
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;
using Veldevel.ViewModel;
using Xunit;
using static Veldevel.ServerAPI.ServerAPIClass;

namespace Veldevel.Tests
{
    /// <summary>
    /// Tables and golf rooms, held orders by table, external orders, web menu orders and delivery-app receipts:
    /// the parts of each job that run without WPF, called as the screens and message handlers call them.
    /// </summary>
    public class TableTests
    {
        /// <summary>
        /// GetTableInfoBySectionSeqUsed takes the section seq as text. The delete steps below show
        /// that it skips rows with Useflag 0.
        /// </summary>
        private static List<Table> UsedTables(SQLite db, int sectionSeq)
        {
            return db.DaoTable.GetTableInfoBySectionSeqUsed(sectionSeq.ToString());
        }

        /// <summary>
        /// Copies the stored row field by field into a TableInfo, so the caller can change one
        /// field and pass the rest to UdateTableInfo unchanged.
        /// </summary>
        private static TableInfo TableOf(Table t)
        {
            return new TableInfo
            {
                TableSeq = t.TableSeq, SectionSeq = t.SectionSeq, SectionCode = t.SectionCode, TableCode = t.TableCode,
                TableName = t.TableName, TableSort = t.TableSort, LocationX = t.LocationX, LocationY = t.LocationY,
                Width = t.Width, Height = t.Height, Useflag = t.Useflag
            };
        }

        // 테이블 배치 설정(UCTableSetting): 구역 추가, 테이블 일괄 추가·저장, 끌어 옮기기, 삭제, 구역 삭제, 닫을 때 올릴 변경분
        [Fact]
        public void TableEditorWritesAreasAndTablesAndTheChangesToUpload()
        {
            SQLite db = PosDatabase.Fresh();
            // The start time is set one second back and uses the stored date format, so every
            // change made below counts as made after the editor opened.
            string starttime = DateTime.Now.AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss");

            // UCAreaAddPopup.btnSave_Click
            db.DaoSection.InsertSectionInfo(new SectionAreaModel { SectionName = "별관" });
            SectionArea area = db.DaoSection.GetEnableSectionAreaInfo().Single(s => s.SectionName == "별관");
            // The fresh database already holds the first section, so the new one receives S00002.
            Assert.Equal("S00002", area.SectionCode);

            // fnTableinfoAddLayout → fnTableSave: 새 테이블(TableSeq 0)은 들어가며 코드가 매겨진다
            foreach (int i in new[] { 1, 2 })
            {
                // TableSeq 0 with an empty TableCode makes this call insert a row, and the stored
                // row receives a code of T followed by five digits.
                db.DaoTable.UdateTableInfo(new TableInfo
                {
                    SectionSeq = area.SectionSeq, SectionCode = area.SectionCode, TableCode = "", TableName = i.ToString(), TableSort = i,
                    Width = "184", Height = "152", LocationX = "8", LocationY = "8", Useflag = 1
                });
            }
            List<Table> tables = UsedTables(db, area.SectionSeq);
            Assert.Equal(new[] { "1", "2" }, tables.Select(t => t.TableName));
            Assert.All(tables, t => Assert.Matches("^T\\d{5}$", t.TableCode));

            // UCTableLayout.Control_MouseLeftButtonUp: 8px 격자에 맞춘 자리를 저장
            TableInfo moved = TableOf(tables[1]);
            moved.LocationX = "200";
            moved.LocationY = "96";
            db.DaoTable.UdateTableInfo(moved);

            // btnTableDelete_Clcik: 사용 안 함, 이름 지움
            TableInfo deleted = TableOf(tables[0]);
            // Deleting keeps the row but sets Useflag 0 and clears the name, so the in-use read no
            // longer returns it.
            deleted.Useflag = 0;
            deleted.TableName = "";
            db.DaoTable.UdateTableInfo(deleted);

            // Only the moved table is still in use, and it kept its code along with the new
            // position.
            Table left = UsedTables(db, area.SectionSeq).Single();
            Assert.Equal(tables[1].TableCode, left.TableCode);
            Assert.Equal(("200", "96"), (left.LocationX, left.LocationY));

            // 닫을 때 UploadPOSTablePart(starttime): 열고 나서 바뀐 구역과 테이블
            Assert.Contains(db.DaoSection.GetUploadSectionAreaInfoPart(starttime), s => s.SectionSeq == area.SectionSeq);
            // Both of the section's tables count as changed since the start time, including the
            // one set unused, so a deletion is uploaded like any other update.
            Assert.Equal(2, db.DaoTable.GetUploadTableInfoPart(starttime).Count(t => t.SectionSeq == area.SectionSeq));

            // AreaDel_Click: 지운 구역은 탭에서도, 그 테이블도 사라진다
            db.DaoSection.UdateSectionInfo(new SectionAreaModel { SectionSeq = area.SectionSeq, SectionCode = area.SectionCode, SectionName = area.SectionName, MaxTableCount = 2, Deleteflag = 1 });
            // A section saved with Deleteflag 1 drops out of the enabled list. Even
            // GetTableInfoBySectionSeq, the table read without Used in its name, then returns
            // nothing for it.
            Assert.DoesNotContain(db.DaoSection.GetEnableSectionAreaInfo(), s => s.SectionSeq == area.SectionSeq);
            Assert.Empty(db.DaoTable.GetTableInfoBySectionSeq(area.SectionSeq.ToString()));
        }

        // 저장 전에 끌어 옮긴 새 테이블(UCTableLayout.Control_MouseLeftButtonUp → UdateTableInfo, TableSeq 0)은 한 번 들어가고
        // 매겨진 순번·코드가 남아, 다음 끌기와 저장(fnTableSave)은 그 테이블을 고친다
        [Fact]
        public void NewTableDraggedBeforeSaveIsStoredOnce()
        {
            SQLite db = PosDatabase.Fresh();
            // TableSeq starts at 0. The first UdateTableInfo inserts the row and writes the
            // assigned seq and code back into this same object, so later calls update that row.
            var table = new TableInfo { SectionSeq = 1, SectionCode = "S00001", TableCode = "", TableName = "2", TableSort = 2, Width = "184", Height = "152", LocationX = "8", LocationY = "8", Useflag = 1 };
            // Two drags, to x 96 and then to 200, followed by a save with no change: three calls
            // that must leave one row.
            foreach (string x in new[] { "96", "200" })
            {
                table.LocationX = x;
                db.DaoTable.UdateTableInfo(table);
            }
            db.DaoTable.UdateTableInfo(table);

            Table stored = UsedTables(db, 1).Single(t => t.TableName == "2");
            // The stored seq and code equal the ones written back into the object, and x is the
            // last dragged value.
            Assert.Equal((table.TableSeq, table.TableCode, "200"), (stored.TableSeq, stored.TableCode, stored.LocationX));
            Assert.Matches("^T\\d{5}$", stored.TableCode);
        }

        /// <summary>
        /// Builds a locked golf room in the first section whose code is G plus the seq padded to
        /// five digits, so seq 2 gives G00002.
        /// </summary>
        private static GolfTable Room(int seq, string name)
        {
            return new GolfTable
            {
                TableSeq = seq, SectionSeq = 1, SectionCode = "S00001", TableCode = string.Format("G{0:D5}", seq), TableName = name, TableSort = seq,
                LocationX = "0", LocationY = "0", Width = "88", Height = "72", Useflag = 1, Lockflag = 1, Add_date = "", Mod_date = ""
            };
        }

        /// <summary>
        /// Copies the room row into a TableInfo, with the game columns moved into GameInfo and the
        /// stored int status cast to RoomStatus.
        /// </summary>
        private static TableInfo RoomOf(GolfTable r)
        {
            return new TableInfo
            {
                TableSeq = r.TableSeq, SectionSeq = r.SectionSeq, SectionCode = r.SectionCode, TableCode = r.TableCode, TableName = r.TableName,
                TableSort = r.TableSort, LocationX = r.LocationX, LocationY = r.LocationY, Width = r.Width, Height = r.Height,
                Useflag = r.Useflag, Lockflag = r.Lockflag, AddDate = r.Add_date,
                GameInfo = new GolfTableInfo { isPaid = r.IsPaid, roomStatus = (RoomStatus)r.RoomStatus, statusMessage = r.StatusMessage, courseName = r.CourseName, holeNumber = r.HoleNumber, userCount = r.UserCount, practiceTime = r.PracticeTime }
            };
        }

        // 골프룸 설정: 룸 번호를 비어 있는 번호로 바꾸면(UCTableEditPopup.btnSave_Click) 룸이 그 번호로 옮겨 가고 사라지지 않는다
        [Fact]
        public void RenumberedGolfRoomMovesToItsNewNumber()
        {
            SQLite db = PosDatabase.Fresh();
            db.DaoGolfTable.SetTableListInfo(new List<GolfTable> { Room(1, "1"), Room(2, "2") });

            TableInfo room = RoomOf(db.DaoGolfTable.GetTableInfoByTableSeq(2).Single());
            int newNumber = 7;
            // The target number must be free before the room is renumbered.
            Assert.Null(db.DaoGolfTable.GetTableInfoByTableSeq(newNumber).FirstOrDefault());
            // SetTableSeq moves the row to the new seq. The TableInfo's seq is changed to match,
            // so the following update finds the moved row; the result holds two rooms, not three.
            db.DaoGolfTable.SetTableSeq(room.TableSeq, newNumber);
            room.TableSeq = newNumber;
            room.TableName = "7";
            room.Width = "184";
            room.Height = "152";
            db.DaoGolfTable.UdateTableInfo(room);

            List<GolfTable> rooms = db.DaoGolfTable.GetTableInfoBySectionSeqUsed("1");
            Assert.Equal(new[] { 1, 7 }, rooms.Select(r => r.TableSeq).OrderBy(s => s));
            GolfTable renamed = rooms.Single(r => r.TableSeq == 7);
            // The code stays G00002 from the old number, while the name and width take the new
            // values.
            Assert.Equal(("7", "G00002", "184"), (renamed.TableName, renamed.TableCode, renamed.Width));
        }

        // 골프룸 현황: MQ 룸·게임 상태가 룸에 저장되고, 사용가능(Lobby_Lock)이 되면 코스가 지워지며, 없는 값은 0으로 남는다
        [Fact]
        public void GolfRoomAndGameStatusMessagesAreStoredOnTheRoom()
        {
            SQLite db = PosDatabase.Fresh();
            db.DaoGolfTable.SetTableListInfo(new List<GolfTable> { Room(3, "3") });
            TableInfo ti = RoomOf(db.DaoGolfTable.GetTableInfoBySectionSeqUsed("1").Single());

            // 잠금해제(GolfAPIHandler.UnlockRoom 성공 뒤): 게임 정보가 MQ에서 온 룸 상태뿐이라 홀·인원·연습시간이 비어 있어도
            // 저장되고, 10초 타이머(SectionReSetting)가 다시 읽는다
            ti.GameInfo = new GolfTableInfo { storeRoomNo = 3, roomStatus = RoomStatus.Lobby_Lock };
            // Each status save sets Lockflag and AddDate on the TableInfo before it is written.
            ti.Lockflag = 0;
            ti.AddDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            ti.GameInfo.statusMessage = "잠금해제됨";
            db.DaoGolfTable.UpdateRoomStatus(ti);
            GolfTable unlocked = db.DaoGolfTable.GetTableInfoBySectionSeqUsed("1").Single();
            // Hole, player count, practice time and paid flag were never set in the game info, and
            // each is stored as 0.
            Assert.Equal((0, "잠금해제됨", 0, 0, 0, 0), (unlocked.Lockflag, unlocked.StatusMessage, unlocked.IsPaid, unlocked.HoleNumber, unlocked.UserCount, unlocked.PracticeTime));

            // PosMain.GameStatusEvent → GolfTablePage.UpdateGameStatus
            var game = JsonConvert.DeserializeObject<GolfMqMessage>("{\"storeCode\":\"PG01\",\"storeRoomNo\":3,\"courseName\":\"A코스\",\"holeNumber\":4,\"userCount\":3}");
            // The message's room number is the room's table seq, which is how the message finds
            // its room.
            Assert.Equal(ti.TableSeq, game.storeRoomNo);
            ti.Lockflag = 0;
            ti.AddDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            ti.GameInfo.roomStatus = RoomStatus.Lobby_UnLock;
            // Update merges the message's course, hole and player count into the existing game
            // info. The status set just before it stays Lobby_UnLock.
            ti.GameInfo.Update(new GolfTableInfo { storeRoomNo = game.storeRoomNo, courseName = game.courseName, holeNumber = game.holeNumber, userCount = game.userCount });
            db.DaoGolfTable.UpdateRoomStatus(ti);

            GolfTable stored = db.DaoGolfTable.GetTableInfoByTableSeq(3).Single();
            // Practice time was never sent, so it remains 0.
            Assert.Equal((0, (int)RoomStatus.Lobby_UnLock, "A코스", 4, 3, 0), (stored.Lockflag, stored.RoomStatus, stored.CourseName, stored.HoleNumber, stored.UserCount, stored.PracticeTime));

            // 연습모드(MakeTimeData): 연습시간만 온 정보는 코스를 지우지 않는다
            ti.GameInfo.roomStatus = RoomStatus.Practice;
            // The course is set directly before the merge. The practice info carries no course,
            // and the stored row still shows this course, so Update leaves it in place.
            ti.GameInfo.courseName = "B코스";
            ti.GameInfo.Update(new GolfTableInfo { roomStatus = RoomStatus.Practice, statusMessage = "연습게임진행중", practiceTime = 30 });
            db.DaoGolfTable.UpdateRoomStatus(ti);
            stored = db.DaoGolfTable.GetTableInfoByTableSeq(3).Single();
            Assert.Equal(((int)RoomStatus.Practice, "B코스", 30), (stored.RoomStatus, stored.CourseName, stored.PracticeTime));
        }

        // 골프 매장코드(DownloadGolfStoreInfo → DaoGolfStore): 처음은 넣고, 다른 매장은 바꾸고, 같은 정보가 다시 와도 그대로
        [Fact]
        public void DownloadedGolfStoreInfoKeepsOneStore()
        {
            SQLite db = PosDatabase.Fresh();
            // Three downloads: the first store is inserted, a second code replaces it, and the
            // same information arriving again changes nothing.
            db.DaoGolfStore.SetGolfStoreInfo(new GolfStoreInfo { StoreCode = "PG01", StoreName = "파크골프", StoreRoomNbr = 6, CurrentDate = "2026-12-10" });
            db.DaoGolfStore.SetGolfStoreInfo(new GolfStoreInfo { StoreCode = "PG02", StoreName = "새 매장", StoreRoomNbr = 8, CurrentDate = "2026-12-10" });
            db.DaoGolfStore.SetGolfStoreInfo(new GolfStoreInfo { StoreCode = "PG02", StoreName = "새 매장", StoreRoomNbr = 8, CurrentDate = "2026-12-10" });

            // Single() requires exactly one row, holding the second code and its room count of 8.
            GolfStoreInfo store = db.DaoGolfStore.GetGolfStoreInfo().Single();
            Assert.Equal(("PG02", 8), (store.StoreCode, store.StoreRoomNbr));
        }

        // 골프 룸 요청: DownloadGolfStoreInfo가 넣은 매장코드(MainPage가 GolfStoreCode로 읽는다)로 GolfAPIHandler.UnlockRoom이 올린 룸을 푼다
        [Fact]
        public void DownloadedGolfStoreCodeUnlocksAnUploadedRoom()
        {
            // Needs the server and the POS configuration, so it runs in a PosConfig start like the
            // order download.
            using (var pos = new PosConfig())
            {
                pos.Start(() => { GolfStoreCodeUnlocksRoom(); return null; });
            }
        }

        /// <summary>
        /// Runs inside the PosConfig start: it uploads room 3, downloads the golf store, and then
        /// sends the unlock request using the downloaded store code.
        /// </summary>
        private static void GolfStoreCodeUnlocksRoom()
        {
            using (var server = new PosServer.PosServer(18080))
            {
                server.Start();
                ConfigUtil.LoadPersonalizationPosSettings();
                SQLite db = PosDatabase.Fresh();
                LoginTests.Register(db, "1234");
                db.DaoGolfTable.SetTableListInfo(new List<GolfTable> { Room(3, "3") });
                // The room table is uploaded before the unlock request, so room 3 is on the server
                // when the request names it.
                Assert.True(LoginTests.Send<SV_RES_10>(ServerAPIHandler.SERVERAPIName.API_UPLOAD_POSTABLE, new SV_REQ_10 { GolfTableList = db.DaoGolfTable.GetAllTableInfo() }).isSuccess());

                // Every downloaded store goes through SetGolfStoreInfo, which keeps a single
                // store. The code is then read back from that table.
                foreach (GolfStoreInfo item in LoginTests.Send<golfStoreInfo_Res>(ServerAPIHandler.SERVERAPIName.API_DOWNLOAD_GOLFSTOREINFO, new golfStoreInfo_Req()).golfStoreList)
                    db.DaoGolfStore.SetGolfStoreInfo(item);
                // If no store arrived, FirstOrDefault with ?. leaves storeCode null.
                string storeCode = db.DaoGolfStore.GetGolfStoreInfo().FirstOrDefault()?.StoreCode;

                // UnlockRoom(3): { storeCode, storeRoomNo } to Golf_Target_Run + GOLFAPI_UNLOCK; a refusal comes back as HTTP 400
                string url = ServerAPIHandler.apiSource.GetString(GolfAPI.TargetServer.Golf_Target_Run.ToString()) + ServerAPIHandler.apiSource.GetString(GolfAPI.GolfAPIName.GOLFAPI_UNLOCK.ToString());
                // The body holds only the store code and room number 3. The reply is read as
                // RESSA, and its message is shown if it reports failure.
                var res = JsonConvert.DeserializeObject<RESSA>(LoginTests.Post(JsonConvert.SerializeObject(new { storeCode, storeRoomNo = 3 }), url));
                Assert.True(res.isSuccess(), res.resultMsg);
            }
        }

        // 후불 테이블(OrderDeferPage): 이동·합석·분리 뒤 ChangeNeedMatchOrderData가 선결제 주문을 새 테이블로 옮겨,
        // 취소(SetMinusOrderData)가 그 테이블을 찾는다. (tbl_orderwait 쓰기는 TableInfo.TotalPrice로 WPF 스타일을 든
        // OrderMenuModel을 거치므로 Mono에서 돌 수 없다)
        [Fact]
        public void PrepaidOrderFollowsItsTableWhenMoved()
        {
            SQLite db = PosDatabase.Fresh();
            foreach (string name in new[] { "2", "3" })
            {
                // Tables 2 and 3 are added to the first section. The prepaid orders on table seq 1
                // read back as table name 1, so a fresh database already has that table.
                db.DaoTable.UdateTableInfo(new TableInfo { SectionSeq = 1, SectionCode = "S00001", TableName = name, LocationX = "0", LocationY = "0", Width = "88", Height = "72", Useflag = 1 });
            }
            // Both prepaid orders start on table seq 1 with the final flag 1, unlike the waiting
            // web order further down, which uses 0.
            db.DaoNeedMatchOrder.InsertNeedMatchOrderInfo(1, "900", "1", "[]", 12000, "2026-12-10 12:00:00", 1);
            db.DaoNeedMatchOrder.InsertNeedMatchOrderInfo(1, "901", "1", "[]", 5000, "2026-12-10 12:10:00", 1);
            Assert.Equal("1", db.DaoNeedMatchOrder.GetTablesByPayOrderSeq("900").Single().TableName);

            // 이동 1 → 2 : 두 선결제 주문 모두
            db.DaoNeedMatchOrder.UpdateNeedMatchOrderTableInfo("900", 2);
            db.DaoNeedMatchOrder.UpdateNeedMatchOrderTableInfo("901", 2);
            // 분리: 901의 상품만 3으로
            db.DaoNeedMatchOrder.UpdateNeedMatchOrderTableInfo("901", 3);

            // Order 900 stayed with the move to table 2, and 901 followed the split to table 3.
            Assert.Equal("2", db.DaoNeedMatchOrder.GetTablesByPayOrderSeq("900").Single().TableName);
            Assert.Equal("3", db.DaoNeedMatchOrder.GetTablesByPayOrderSeq("901").Single().TableName);
        }

        // 웹 메뉴오더: 결제된 주문(PAYMENTDONEBYCUST)은 "테이블_구역" 이름으로 테이블을 찾고(SetOrderData),
        // 못 찾으면 매칭 대기(tbl_needmatchorder)로 남았다가 테이블을 고르면(RemoveMatchData) 그 테이블의 것이 된다
        [Fact]
        public void PaidWebOrderIsMatchedToItsTableOrWaitsForOne()
        {
            SQLite db = PosDatabase.Fresh();
            db.DaoSection.InsertSectionInfo(new SectionAreaModel { SectionName = "별관" });
            SectionArea area = db.DaoSection.GetEnableSectionAreaInfo().Single(s => s.SectionName == "별관");
            db.DaoTable.UdateTableInfo(new TableInfo { SectionSeq = area.SectionSeq, SectionCode = area.SectionCode, TableName = "7", LocationX = "0", LocationY = "0", Width = "88", Height = "72", Useflag = 1 });

            // menuOrder.TableNo "별관_7" (구역명_탁자번호)로 찾는다
            Table matched = db.DaoTable.GetTablesByTableName("7", "별관").Single();
            // The name plus section name finds the table in the new section, not a table named 7
            // elsewhere.
            Assert.Equal(area.SectionSeq, matched.SectionSeq);
            // The same lookup with an empty section name and an unknown table name finds nothing.
            Assert.Empty(db.DaoTable.GetTablesByTableName("9", ""));

            // 못 찾은 주문: AddNewMatchData(…, false) → ShowNeedMatchPopup이 읽는 목록
            int seq = db.DaoNeedMatchOrder.InsertNeedMatchOrderInfo(0, "20261210001", "9", "[]", 15000, "2026-12-10 12:30:00", 0);
            NeedMatchOrder waiting = db.DaoNeedMatchOrder.GetNeedMatchOrders().Single();
            Assert.Equal((seq, "9", 15000), (waiting.NeedMatchseq, waiting.TableName, waiting.TotalPrice));

            // UCOrder_OrderTableSetting에서 테이블 7을 고름 → RemoveMatchData
            db.DaoNeedMatchOrder.UpdateNeedMatchOrderInfo(seq, matched.TableSeq, matched.TableCode, matched.TableName, 1);
            Assert.Empty(db.DaoNeedMatchOrder.GetNeedMatchOrders());
            // The order is now found by its pay order code, with the section name taken from the
            // table it was matched to.
            Table table = db.DaoNeedMatchOrder.GetTablesByPayOrderSeq("20261210001").Single();
            Assert.Equal((matched.TableSeq, "별관"), (table.TableSeq, table.SectionName));
            // The raw row is read with a plain SELECT to check the table code and name the update
            // wrote.
            NeedMatchOrder done = db.DaoNeedMatchOrder.ExcuteQuerySelect("SELECT * FROM tbl_needmatchorder").Single();
            Assert.Equal((matched.TableCode, "7"), (done.Tablecode, done.TableName));
        }

        // MQ 메시지(DllHandler.HandleDllMsg): 종류 번호와 접수 방식이 PaymentDoneByCustomer의 갈래를 정한다
        [Fact]
        public void MqMessageJsonDecidesHowAWebOrderIsHandled()
        {
            // messageType 6 is payment by the customer. Because orderAcceptFlag is present,
            // isTelleZaSmartOrder is true, and flag 1 makes it a direct receipt. The amount
            // arrives as a decimal string and is held without the fraction.
            var direct = JsonConvert.DeserializeObject<MqMessage>("{\"messageType\":\"6\",\"orderSeq\":\"A1\",\"orderAcceptFlag\":1,\"deliveryPurchaseMethod\":\"0\",\"amount\":\"15000.00\"}");
            Assert.Equal(MqMessageType.PAYMENTDONEBYCUST, direct.type);
            Assert.True(direct.isTelleZaSmartOrder());
            Assert.True(direct.IsDirectReceiption);
            Assert.Equal("15000", direct.amount);

            // Flag 0 is still a smart order but not a direct receipt.
            var sheet = JsonConvert.DeserializeObject<MqMessage>("{\"messageType\":\"6\",\"orderSeq\":\"A2\",\"orderAcceptFlag\":0}");
            Assert.True(sheet.isTelleZaSmartOrder());
            Assert.False(sheet.IsDirectReceiption);

            // Without orderAcceptFlag, the same message type is not a smart order.
            var other = JsonConvert.DeserializeObject<MqMessage>("{\"messageType\":\"6\",\"orderSeq\":\"A3\"}");
            Assert.False(other.isTelleZaSmartOrder());

            Assert.Equal(MqMessageType.DELIVERYAGENCYCANCEL, JsonConvert.DeserializeObject<MqMessage>("{\"messageType\":\"12\"}").type);
            // Type 10 is a reload, and it also carries the delivery state from the message.
            var reload = JsonConvert.DeserializeObject<MqMessage>("{\"messageType\":\"10\",\"orderSeq\":\"D77\",\"deliveryState\":5}");
            Assert.Equal((MqMessageType.RELOADORDER, 5), (reload.type, reload.deliveryState));
            // An unknown type number maps to NONE rather than throwing.
            Assert.Equal(MqMessageType.NONE, JsonConvert.DeserializeObject<MqMessage>("{\"messageType\":\"99\"}").type);
        }

        /// <summary>
        /// The order code is the sale date followed by the next receipt number padded to five
        /// digits; with two orders already on the date, the third ends in 00003. Both amounts pass
        /// through PriceStringtoText before saving.
        /// </summary>
        private static int AddExternOrder(SQLite db, string saledate, int saleseq, int ordertype, string ordertime, string ordernumber, string deliverynumber)
        {
            // ExternOrderListPage.InsertExternOrder / OrderPage.InsertExternOrderData: 코드 = 영업일 + 외부주문 번호(5자리)
            int receiptno = db.DaoExternOrder.GetLastOrderReceiptNo(saledate) + 1;
            return db.DaoExternOrder.InsertExternOrderData(saledate + string.Format("{0:D5}", receiptno), saleseq, ordertype, ordertime, "01012345678",
                "서울 마포구 서교동 395-12", "문 앞", CommonUtil.PriceStringtoText("23,500"), "배달상품", CommonUtil.PriceStringtoText("3,000"), "", ordernumber, deliverynumber, 0);
        }

        // 외부주문: 등록·수정, 상태 버튼과 배달대행 MQ(RELOADORDER)의 상태, 유형·상태별 목록, 번호 이어 매기기
        [Fact]
        public void ExternalOrdersKeepTheirNumbersEditsAndStatuses()
        {
            SQLite db = PosDatabase.Fresh();
            // Two orders go to sale seq 5, one of type 1 with no numbers and one of type 0 with an
            // order number and a delivery number. A third goes to sale seq 4.
            int a = AddExternOrder(db, "20261210", 5, 1, "2026-12-10 12:00:00", "", "");
            int b = AddExternOrder(db, "20261210", 5, 0, "2026-12-10 12:05:00", "B100", "D200");
            AddExternOrder(db, "20261210", 4, 1, "2026-12-10 12:06:00", "", "");
            // Receipt numbers run across all sale seqs of one date, so three orders give 3.
            Assert.Equal(3, db.DaoExternOrder.GetLastOrderReceiptNo("20261210"));

            // UCOrder_ExternOrderAddPopup.btnEdit_Click → UpdateExternOrder
            db.DaoExternOrder.UpdateExternOrderData(a, 1, "2026-12-10 12:01:00", "01099998888", "서울 마포구 서교동 400", "", "24000", "2000");
            // 상태 버튼(UpdateExternOrderStatus) · 배달요청 성공 · MQ 배달완료
            db.DaoExternOrder.UdateExternOrderStatus(a, "모든오더", 2);
            // Status 5 reaches order b through its delivery number.
            db.DaoExternOrder.UdateExternOrderStatusByDeliveryNum("D200", 5);

            // With -1 for type and -2 for status, both of sale seq 5's orders come back, b before
            // a, because b's time is later than a's edited time. The sale seq 4 order never
            // appears.
            List<ExternOrder> sale5 = db.DaoExternOrder.GetAllExOrderInfoBySaleSeq(5, -1, -2);
            Assert.Equal(new[] { b, a }, sale5.Select(o => o.Exorderseq));
            ExternOrder edited = sale5.Single(o => o.Exorderseq == a);
            // The edit changed the phone, address, amounts and time but kept the code, which is
            // still the date followed by 00001.
            Assert.Equal(("01099998888", "24000", "2000", 2, "모든오더", "2026121000001"), (edited.Callnum, edited.Payamount, edited.Deliveryamount, edited.Status, edited.Comname, edited.Exordercode));
            // Type 1 keeps only a, and status 5 keeps only b.
            Assert.Equal(new[] { a }, db.DaoExternOrder.GetAllExOrderInfoBySaleSeq(5, 1, -2).Select(o => o.Exorderseq));
            Assert.Equal(new[] { b }, db.DaoExternOrder.GetAllExOrderInfoBySaleSeq(5, -1, 5).Select(o => o.Exorderseq));

            // MQ 취소(orderCode): 주문코드로
            db.DaoExternOrder.UdateExternOrderStatusByOrderCode("2026121000001", -1);
            // Status -1, set through the order code, reads back on the type 1 order.
            Assert.Equal(-1, db.DaoExternOrder.GetAllExOrderInfoBySaleSeq(5, 1, -2).Single().Status);
        }

        // 배달앱 영수증: 내려받은 분석 패턴(API_DOWNLOAD_POSPATTERN) 가운데 쓰는 것만 새것부터 읽고, 같은 영수증은 두 번 넣지 않는다
        [Fact]
        public void DownloadedPatternsAndTheDuplicateCheckOfCapturedReceipts()
        {
            SQLite db = PosDatabase.Fresh();
            // Three patterns are downloaded, and one of them is not in use.
            db.DaoParsePattern.SetParsePatternInfo(new List<ParsePattern>
            {
                new ParsePattern { Patternseq = 1, Patternname = "배민", Patternstring = "(?<ordernumber>B\\w+)", Parseflag = 1, Useflag = 1, Add_date = "2026-12-01 00:00:00" },
                new ParsePattern { Patternseq = 2, Patternname = "요기요(구)", Patternstring = "old", Parseflag = 1, Useflag = 0, Add_date = "2026-12-01 00:00:00" },
                new ParsePattern { Patternseq = 3, Patternname = "쿠팡이츠", Patternstring = "(?<ordernumber>C\\w+)", Parseflag = 1, Useflag = 1, Add_date = "2026-12-02 00:00:00" },
            });
            // 다시 내려받으면 같은 순번은 바뀐다
            db.DaoParsePattern.SetParsePatternInfo(new List<ParsePattern>
            {
                new ParsePattern { Patternseq = 3, Patternname = "쿠팡이츠", Patternstring = "(?<ordernumber>CP\\w+)", Parseflag = 1, Useflag = 1, Add_date = "2026-12-02 00:00:00", Mod_date = "2026-12-05 00:00:00" },
            });

            // Only the two patterns in use come back, newest add date first, so 3 comes before 1,
            // and pattern 3 carries the string from the second download.
            List<ParsePattern> patterns = db.DaoParsePattern.GetAllUseParseInfo();
            Assert.Equal(new[] { 3, 1 }, patterns.Select(p => p.Patternseq));
            Assert.Equal("(?<ordernumber>CP\\w+)", patterns[0].Patternstring);

            // StartPrintParse / ParseCheck: 바꾼 주문시간과 주문번호로 중복을 보고 넣는다(IsDuplicatedExternOrder)
            Assert.Empty(db.DaoExternOrder.CheckDuplicate("2026-12-10 12:00:00", "CP1"));
            // Once an order with the same time and order number is inserted, CheckDuplicate finds
            // exactly one row.
            AddExternOrder(db, "20261210", 5, 1, "2026-12-10 12:00:00", "CP1", "");
            Assert.Single(db.DaoExternOrder.CheckDuplicate("2026-12-10 12:00:00", "CP1"));
        }

        // 배달요청(ExternOrderListPage.btnOrderDeliveryRequest_Click): 주문 주소를 번지까지의 주소(도로명·지번주소로 보냄)와
        // 상세주소로 나눈다
        [Fact]
        public void DeliveryAddressIsSentThroughItsNumberWithTheRestAsDetail()
        {
            var splitter = new AddressSplitter();

            // Splits at the comma: the part up to the building number goes into both address
            // fields, and the rest becomes the detail.
            var (ADDR, NUMBERADDR, DETAILADDR) = splitter.SplitAddress("서울특별시 중구 세종대로 110, 3층");
            Assert.Equal(("서울특별시 중구 세종대로 110", "서울특별시 중구 세종대로 110", "3층"), (ADDR, NUMBERADDR, DETAILADDR));

            (ADDR, NUMBERADDR, DETAILADDR) = splitter.SplitAddress("경기도 양평군 양서면 산 12-3 농가");
            // With no comma, the mountain-lot marker and its number are joined without a space in
            // both address fields, and the trailing word becomes the detail.
            Assert.Equal(("경기도 양평군 양서면 산12-3", "경기도 양평군 양서면 산12-3", "농가"), (ADDR, NUMBERADDR, DETAILADDR));
        }

        // 번지가 없으면 번지가 비어 배달요청이 "주소 정보가 적합하지 않습니다"로 거절된다
        [Fact]
        public void AddressWithoutNumberHasNoNumberSoTheDeliveryRequestIsRefused()
        {
            // With no number found, the whole text stays as the address and both the number and
            // the detail are empty.
            var (addr, number, detail) = new AddressSplitter().SplitAddress("서울 강남구 역삼동 어딘가");
            Assert.Equal("서울 강남구 역삼동 어딘가", addr);
            Assert.Equal("", number);
            Assert.Equal("", detail);
            // Null input gives an empty address rather than an exception.
            Assert.Equal("", new AddressSplitter().SplitAddress(null).Item1);
        }
    }
}
