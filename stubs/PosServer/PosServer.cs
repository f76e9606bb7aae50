// Stand-in for the Veldevel POS server (not the real one): a small HttpListener on localhost
// that answers the APIs the POS and the uploader call, from what it was sent and what it keeps.
// What no API sends (the merchants that signed up with their golf stores and web smart orders, app versions, terms,
// notices, the head office's receipt parse patterns and password resets) comes from data.json; device IDs and app IDs
// come RSA-encrypted with the POS's RsaPublicKey and are read with rsa_private_key.xml. Both files sit beside this one (or beside the exe).
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace PosServer
{
    public class PosServer : IDisposable
    {
        public const string SUCCESS = "0000000";
        public const string REFUSED = "9000001";
        public const string LOGIN_REQUIRED = "1000001";
        public const string LOGIND_DUPLICATED = "1000002";
        private const int NoticePageSize = 10;

        /// <summary>What each download answers: its list names, each read from the list the uploads keep under that name.</summary>
        private static readonly Dictionary<string, Dictionary<string, string>> Downloads = new Dictionary<string, Dictionary<string, string>>
        {
            ["possystem"] = Lists("SystemList"),
            ["posuser"] = Lists("UserList"),
            ["postable"] = Lists("SectionList", "GolfSectionList", "TableList", "GolfTableList"),
            ["posprintform"] = Lists("PrintformList"),
            ["poscardcpname"] = new Dictionary<string, string> { ["CardcpnameList"] = "CardnameList" },
            ["posproduct"] = Lists("CategoryList", "ProductList", "OptionList", "OptiondetailList", "ProductoptionlinkList"),
            ["possale"] = Lists("PossaleList"),
            ["posdeposit"] = Lists("DepositList"),
            ["posorder"] = Lists("OrderList", "OrderproductList", "OrderoptionList", "OrderoptiondetailList", "OrderpaymentList", "OrderprintrowList"),
            ["posorderwait"] = Lists("OrderwaitList"),
            ["posinoutcash"] = Lists("InoutcashList"),
            ["posprinter"] = Lists("PrinterList"),
            ["poscat"] = Lists("CatList"),
            ["posotherpay"] = Lists("OtherpayList"),
            ["pospattern"] = Lists("ParsePatternList"),
            ["posexternorder"] = Lists("ExternOrderList"),
            ["golfstoreinfo"] = new Dictionary<string, string> { ["golfStoreList"] = "GolfStoreList" },
        };

        /// <summary>The sequence field each uploaded list is keyed on: a row replaces the kept row with the same value there.</summary>
        private static readonly Dictionary<string, string> Keys = new Dictionary<string, string>
        {
            ["SystemList"] = "systemseq", ["UserList"] = "userid", ["SectionList"] = "sectionseq", ["GolfSectionList"] = "sectionseq",
            ["TableList"] = "tableseq", ["GolfTableList"] = "tableseq", ["PrinterList"] = "printerseq", ["CatList"] = "catseq",
            ["PrintformList"] = "printformseq", ["CardnameList"] = "cardcpnameseq", ["CategoryList"] = "categoryseq",
            ["ProductList"] = "productseq", ["OptionList"] = "optionseq", ["OptiondetailList"] = "optiondetailseq",
            ["ProductoptionlinkList"] = "poseq", ["PossaleList"] = "saleseq", ["OrderList"] = "orderseq",
            ["OrderproductList"] = "orderproductseq", ["OrderoptionList"] = "orderoptionseq", ["OrderoptiondetailList"] = "orderoptiondetailseq",
            ["OrderpaymentList"] = "paymentseq", ["OrderprintrowList"] = "printrowseq", ["DepositList"] = "depositseq",
            ["OrderwaitList"] = "orderwaitseq", ["InoutcashList"] = "inoutcashseq", ["GolfStoreList"] = "storecode",
            ["OtherpayList"] = "otherpayseq", ["ExternOrderList"] = "exorderseq",
        };

        /// <summary>The delete lists of the product uploads: sequences whose kept rows go (list name, sequence field).</summary>
        private static readonly Dictionary<string, string[]> DeleteLists = new Dictionary<string, string[]>
        {
            ["DeleteoptionseqList"] = new[] { "OptionList", "optionseq" },
            ["DeleteoptiondetailseqList"] = new[] { "OptiondetailList", "optiondetailseq" },
            ["DeleteproductoptionlinkseqList"] = new[] { "ProductoptionlinkList", "poseq" },
        };

        /// <summary>The receipt labels API_REQ_RECEIPTDETAIL reads ("라벨: 값" lines; spaces in the label ignored) → ReceiptDetail field.</summary>
        private static readonly Dictionary<string, string> ReceiptLabels = new Dictionary<string, string>
        {
            ["주문번호"] = "ordernumber", ["배달번호"] = "deliverynumber", ["주문시간"] = "orderTime", ["주문일시"] = "orderTime",
            ["연락처"] = "contact", ["전화번호"] = "contact", ["안심번호"] = "contact",
            ["도로명"] = "roadAddress", ["도로명주소"] = "roadAddress", ["지번"] = "landAddress", ["지번주소"] = "landAddress",
            ["배달팁"] = "deliveryFee", ["배달료"] = "deliveryFee", ["합계"] = "total", ["총결제금액"] = "total", ["결제금액"] = "total",
            ["요청사항"] = "request",
        };

        /// <summary>A receipt's menu row: name, quantity, price ("후라이드치킨  1  18,000원").</summary>
        private static readonly Regex MenuRow = new Regex(@"^(?<name>\S.*?)\s+(?<qty>\d{1,3})\s+(?<price>[\d,]+)원?$");

        private readonly HttpListener listener = new HttpListener();
        private readonly RSACryptoServiceProvider privateKey = new RSACryptoServiceProvider();

        /// <summary>What was uploaded: company number → list name (OrderList, ExternOrderList...) → rows.</summary>
        public Dictionary<string, Dictionary<string, List<JObject>>> Kept { get; } = new Dictionary<string, Dictionary<string, List<JObject>>>();

        /// <summary>data.json: app (versions), merchants (golfStores, smartOrders), terms, notices, parsePatterns, passwordResets.</summary>
        public JObject Data { get; }

        /// <summary>App keys given out by API_REQ_APPINFO.</summary>
        public HashSet<string> AppKeys { get; } = new HashSet<string>();

        /// <summary>POS fixed codes the merchant check handed out that no API_QR_OPEN has used since: fixed code → merchant number.</summary>
        public Dictionary<string, string> FixedCodes { get; } = new Dictionary<string, string>();

        /// <summary>Opened POS (API_QR_OPEN): fixed code → merchantNo, device, posName, posType, terms.</summary>
        public Dictionary<string, JObject> Registrations { get; } = new Dictionary<string, JObject>();

        /// <summary>Delivery requests (API_REQ_ORDERDELIVERY) per company number, each with the delivery number given.</summary>
        public Dictionary<string, List<JObject>> Deliveries { get; } = new Dictionary<string, List<JObject>>();

        /// <summary>Merchant numbers whose admin password the head office had reset (data.json), until the POS reports it done.</summary>
        public HashSet<string> PasswordResets { get; }

        public PosServer(int port, string folder = null)
        {
            listener.Prefixes.Add("http://localhost:" + port + "/");
            folder = folder ?? DataFolder();
            Data = JObject.Parse(File.ReadAllText(Path.Combine(folder, "data.json"), Encoding.UTF8));
            privateKey.FromXmlString(File.ReadAllText(Path.Combine(folder, "rsa_private_key.xml")));
            PasswordResets = new HashSet<string>(Data["passwordResets"]?.Values<string>() ?? Enumerable.Empty<string>());
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 18080;
            using (var server = new PosServer(port))
            {
                server.Start();
                Console.WriteLine("PosServer listening on http://localhost:" + port + "/");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
            privateKey.Dispose();
        }

        /// <summary>The folder holding data.json: beside the exe, else stubs/PosServer above it (a build inside the repository).</summary>
        private static string DataFolder()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                foreach (string folder in new[] { dir.FullName, Path.Combine(dir.FullName, "stubs", "PosServer") })
                {
                    if (File.Exists(Path.Combine(folder, "data.json")))
                        return folder;
                }
            }
            throw new FileNotFoundException("data.json not found beside PosServer.exe nor in stubs/PosServer above it");
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string path = context.Request.Url.AbsolutePath;
                byte[] bytes;
                if (path == "/api/terms")
                {
                    // 약관 상세 (Popup_TermsDetail이 브라우저로 연다)
                    context.Response.ContentType = "text/html; charset=utf-8";
                    bytes = Encoding.UTF8.GetBytes(TermsPage(context.Request.QueryString["id"]));
                    Console.WriteLine(path + "?id=" + context.Request.QueryString["id"]);
                }
                else
                {
                    JObject answer = Answer(path, body);
                    Console.WriteLine(path + " -> " + answer["resultCode"] + " " + answer["resultMsg"]);
                    context.Response.ContentType = "application/json";
                    if (path.StartsWith("/api/parkgolf/") && (string)answer["resultCode"] != SUCCESS)
                    {
                        // 골프 서버는 거절을 400과 본문으로 답한다 (callServerWebRequest가 본문을 읽는다)
                        context.Response.StatusCode = 400;
                    }
                    bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
                }
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public JObject Answer(string path, string body)
        {
            JObject request;
            try { request = JObject.Parse(body); }
            catch (JsonException) { return Result(REFUSED, "unreadable request"); }
            lock (Kept)
            {
                switch (path)
                {
                    case "/api/pos/req/appinfo": return AppInfo(request);
                    case "/api/pos/get/termslist": return TermsList();
                    case "/api/pos/merchantnobusinessno/check": return MerchantCheck(request);
                    case "/api/pos/qr/open": return QrOpen(request);
                    case "/api/pos/reset/password": return ResetPassword(request);
                    case "/api/pos/login": return Login(request);
                    case "/api/pos/change/salestatus": return ChangeSalesStatus(request);
                    case "/api/pos/get/noticelist": return NoticeList(request);
                    case "/api/pos/get/notice": return Notice(request);
                    case "/api/pos/req/orderinfo": return OrderInfo(request);
                    case "/api/parkgolf/unlock":
                    case "/api/parkgolf/practice":
                    case "/api/parkgolf/roommove": return Golf(path.Substring("/api/parkgolf/".Length), request);
                }
                string company = (string)request["companynum"];
                if (string.IsNullOrEmpty(company))
                {
                    return Result(REFUSED, "companynum missing");
                }
                if (path.StartsWith("/api/pos/upload/"))
                {
                    return Upload(company, request);
                }
                if (path.StartsWith("/api/pos/download/"))
                {
                    return Download(company, path.Substring("/api/pos/download/".Length), request);
                }
                if (path == "/api/pos/check/userpassword")
                {
                    return CheckUserPassword(company, request);
                }
                if (path == "/api/pos/req/orderdelivery")
                {
                    return OrderDelivery(company, request);
                }
                if (path == "/api/pos/req/receiptdetail")
                {
                    return ReceiptDetail((string)request["prompt"]);
                }
            }
            return Result(REFUSED, "unknown api " + path);
        }

        /// <summary>Keeps every list of the request; a row replaces the kept row with the same sequence (Keys).
        /// The delete lists first remove the kept rows they name (the POS sends all its sequences there to replace a whole list).</summary>
        private JObject Upload(string company, JObject request)
        {
            if (!Kept.TryGetValue(company, out var lists))
            {
                Kept[company] = lists = new Dictionary<string, List<JObject>>();
            }
            int deleted = 0;
            foreach (var delete in DeleteLists)
            {
                var seqs = (request[delete.Key] as JArray)?.Select(t => t.ToString()).ToList();
                if (seqs != null && lists.TryGetValue(delete.Value[0], out var kept))
                {
                    deleted += kept.RemoveAll(r => seqs.Contains(r[delete.Value[1]]?.ToString()));
                }
            }
            int count = 0;
            foreach (var list in request.Properties().Where(p => p.Value is JArray && Keys.ContainsKey(p.Name)))
            {
                if (!lists.TryGetValue(list.Name, out var rows))
                {
                    lists[list.Name] = rows = new List<JObject>();
                }
                string key = Keys[list.Name];
                foreach (JObject row in list.Value.OfType<JObject>())
                {
                    rows.RemoveAll(r => JToken.DeepEquals(r[key], row[key]));
                    rows.Add(row);
                    count++;
                }
            }
            return Result(SUCCESS, "success: " + count + " rows kept" + (deleted > 0 ? ", " + deleted + " deleted" : ""));
        }

        /// <summary>The lists the uploads kept for the company, to a POS opened for it on this device.</summary>
        private JObject Download(string company, string name, JObject request)
        {
            if (!Downloads.TryGetValue(name, out var lists))
            {
                return Result(REFUSED, "unknown download " + name);
            }
            string device = Decrypt((string)request["deviceID"]);
            if (!Registrations.Values.Any(r => (string)r["merchantNo"] == company && (string)r["device"] == device))
            {
                return Result(REFUSED, "이 기기에서 개설된 포스가 아닙니다.");
            }
            Kept.TryGetValue(company, out var kept);
            JObject answer = Result(SUCCESS, "");
            foreach (var list in lists)
            {
                answer[list.Key] = new JArray(DataRows(company, list.Key, request) ?? Rows(kept, list.Value));
            }
            if (name == "posorder")
            {
                OrdersBetween(answer, (string)request["startdate"], (string)request["enddate"]);
            }
            answer["resultMsg"] = answer.Properties().Select(p => p.Value).OfType<JArray>().Sum(a => a.Count) + " rows";
            return answer;
        }

        /// <summary>The download lists data.json holds, not the uploads: the golf merchant's stores (as of today) and the head office's
        /// parse patterns added or changed after checkdate (all of them without one); null for the others.</summary>
        private IEnumerable<JObject> DataRows(string company, string list, JObject request)
        {
            if (list == "golfStoreList")
            {
                return (Merchant(company)?["golfStores"] ?? new JArray()).Select(s => new JObject((JObject)s) { ["currentdate"] = DateTime.Now.ToString("yyyy-MM-dd") });
            }
            if (list == "ParsePatternList")
            {
                string checkdate = (string)request["checkdate"];
                return Data["parsePatterns"].Children<JObject>().Where(p => string.IsNullOrEmpty(checkdate)
                    || string.CompareOrdinal((string)p["mod_date"] ?? (string)p["add_date"], checkdate) > 0);
            }
            return null;
        }

        /// <summary>The order download for startdate..enddate (yyyyMMdd, from UCPOSUpDownSetting; none from re-registration): the orders
        /// whose orderdate falls on those days, and the rows that hang on them (by orderseq, orderproductseq, orderoptionseq).</summary>
        private static void OrdersBetween(JObject answer, string start, string end)
        {
            answer["OrderList"] = new JArray(answer["OrderList"].Children<JObject>().Where(o =>
            {
                string day = ((string)o["orderdate"] ?? "").Replace("-", "");
                day = day.Substring(0, Math.Min(8, day.Length));
                return (string.IsNullOrEmpty(start) || string.CompareOrdinal(day, start) >= 0) && (string.IsNullOrEmpty(end) || string.CompareOrdinal(day, end) <= 0);
            }).ToList());
            foreach (string[] link in new[] { new[] { "OrderproductList", "orderseq", "OrderList" }, new[] { "OrderpaymentList", "orderseq", "OrderList" },
                new[] { "OrderprintrowList", "orderseq", "OrderList" }, new[] { "OrderoptionList", "orderproductseq", "OrderproductList" },
                new[] { "OrderoptiondetailList", "orderoptionseq", "OrderoptionList" } })
            {
                var seqs = new HashSet<string>(answer[link[2]].Select(r => (string)r[link[1]]));
                answer[link[0]] = new JArray(answer[link[0]].Children<JObject>().Where(r => seqs.Contains((string)r[link[1]])).ToList());
            }
        }

        /// <summary>The stored (hashed) password of a user the company's POS uploaded (re-registration checks the owner's password).</summary>
        private JObject CheckUserPassword(string company, JObject request)
        {
            JObject user = null;
            if (Kept.TryGetValue(company, out var lists) && lists.TryGetValue("UserList", out var users))
            {
                user = users.FirstOrDefault(u => (string)u["userno"] == (string)request["userno"]);
            }
            if (user == null)
            {
                return Result(REFUSED, "등록된 사용자가 없습니다.");
            }
            JObject answer = Result(SUCCESS, "");
            answer["userpassword"] = user["password"];
            return answer;
        }

        /// <summary>A smart order the POS took in and uploaded (the OrderList row with that payorderseq, not a minus row),
        /// as the MenuOrder the POS reads: table (section_table), time, price, owner's request, menus with options, the approval.
        /// Its kind (매장/포장) and accept flag are not uploaded: OrderType and OrderAcceptFlag stay 0.</summary>
        private JObject OrderInfo(JObject request)
        {
            string fixedCode = (string)request["fixedCode"];
            if (fixedCode == null || !Registrations.TryGetValue(fixedCode, out JObject pos))
            {
                return Result(REFUSED, "개설되지 않은 포스입니다.");
            }
            if (!AppKeys.Contains((string)request["appKeyID"] ?? ""))
            {
                return Result(LOGIN_REQUIRED, "앱 정보를 다시 받아 주세요.");
            }
            string orderSeq = (string)request["orderSeq"];
            Kept.TryGetValue((string)pos["merchantNo"], out var lists);
            JObject order = Rows(lists, "OrderList").FirstOrDefault(o => !string.IsNullOrEmpty(orderSeq)
                && (string)o["payorderseq"] == orderSeq && ((int?)o["originorderseq"] ?? 0) == 0);
            if (order == null)
            {
                return Result(REFUSED, "주문 정보가 없습니다.");
            }
            string code = (string)order["ordercode"];
            JObject payment = Rows(lists, "OrderpaymentList").FirstOrDefault(p => (string)p["ordercode"] == code) ?? new JObject();
            string section = (string)order["sectionname"];
            DateTime.TryParse((string)order["orderdate"], out DateTime orderDate);
            JObject answer = Result(SUCCESS, "");
            answer["menuOrder"] = new JObject
            {
                ["OrderSeq"] = orderSeq,
                ["OrderTime"] = orderDate.ToString("yyyyMMddHHmmss"),
                ["TableNo"] = string.IsNullOrEmpty(section) ? order["tablename"] : section + "_" + order["tablename"],
                ["ToTalPrice"] = order["ordertotalprice"],
                ["ToOwner"] = order["deliveryrequest"],
                ["OrderPrice"] = payment["paymentprice"],
                ["ApprovalNo"] = payment["paymentconfirmno"],
                ["ApprovalDate"] = payment["paymentconfirmdate"],
                ["Installment"] = payment["paymentinstallment"]?.ToString(),
                ["Menus"] = new JArray(Rows(lists, "OrderproductList").Where(p => (string)p["ordercode"] == code).Select(p => new JObject
                {
                    ["Code"] = p["productcode"],
                    ["Name"] = p["productname"],
                    ["Price"] = p["orderproductprice"],
                    ["Count"] = p["orderproductcount"],
                    ["Amount"] = p["orderproducttotalprice"],
                    ["desc"] = p["menurequest"],
                    ["Options"] = new JArray(Rows(lists, "OrderoptionList").Where(o => JToken.DeepEquals(o["orderproductseq"], p["orderproductseq"]))
                        .SelectMany(o => Rows(lists, "OrderoptiondetailList").Where(d => JToken.DeepEquals(d["orderoptionseq"], o["orderoptionseq"])))
                        .Select(d => new JObject
                        {
                            ["menuDetailOptionCode"] = d["optiondetailcode"],
                            ["Name"] = d["optiondetailname"],
                            ["Price"] = d["orderoptiondetailprice"],
                        })),
                })),
            };
            return answer;
        }

        /// <summary>A delivery request for an external order of an opened POS of the company, in the merchant's store: kept with the delivery
        /// number it is given; the kept external order (orderNo = time(14) + store code + exordercode) takes that number and status 1 (배차대기).</summary>
        private JObject OrderDelivery(string company, JObject request)
        {
            string fixedCode = (string)request["fixedCode"];
            if (fixedCode == null || !Registrations.TryGetValue(fixedCode, out JObject pos) || (string)pos["merchantNo"] != company)
            {
                return Result(REFUSED, "개설되지 않은 포스입니다.");
            }
            string storeCode = (string)request["storeCode"];
            if (storeCode != (string)Merchant(company)?["affSeq"])
            {
                return Result(REFUSED, "매장코드를 확인해 주세요.");
            }
            string orderNo = (string)request["orderNo"] ?? "";
            if (orderNo.Length <= 14 + storeCode.Length || !orderNo.Substring(14).StartsWith(storeCode, StringComparison.Ordinal))
            {
                return Result(REFUSED, "주문번호를 확인해 주세요.");
            }
            if (!Deliveries.TryGetValue(company, out var deliveries))
            {
                Deliveries[company] = deliveries = new List<JObject>();
            }
            if (deliveries.Any(d => (string)d["orderNo"] == orderNo))
            {
                return Result(REFUSED, "이미 요청된 주문입니다.");
            }
            if (string.IsNullOrEmpty((string)request["destRoadAddr"]) && string.IsNullOrEmpty((string)request["destJibunAddr"]))
            {
                return Result(REFUSED, "배달 주소가 없습니다.");
            }
            string deliveryNo = "D" + company + (deliveries.Count + 1).ToString("D5");
            JObject kept = (JObject)request.DeepClone();
            kept["deliveryNo"] = deliveryNo;
            deliveries.Add(kept);
            string exorderCode = orderNo.Substring(14 + storeCode.Length);
            Kept.TryGetValue(company, out var lists);
            foreach (JObject exorder in Rows(lists, "ExternOrderList").Where(e => (string)e["exordercode"] == exorderCode))
            {
                exorder["deliverynumber"] = deliveryNo;
                exorder["status"] = 1;
            }
            return Result(SUCCESS, "배달 요청 " + deliveryNo);
        }

        /// <summary>The fields of a captured receipt that the POS's patterns did not read: "라벨: 값" lines (ReceiptLabels) and menu rows;
        /// a field not found is "" (ParseCheck takes only "" for missing).
        /// The real server reads any layout with a language model; this one reads only these, and refuses a receipt with no order time.</summary>
        private JObject ReceiptDetail(string prompt)
        {
            var receipt = new JObject();
            var menus = new JArray();
            foreach (string raw in (prompt ?? "").Split('\n'))
            {
                string line = raw.Trim();
                int colon = line.IndexOf(':');
                string label = colon > 0 ? line.Substring(0, colon).Replace(" ", "") : "";
                if (ReceiptLabels.TryGetValue(label, out string field))
                {
                    if (receipt[field] == null)
                        receipt[field] = line.Substring(colon + 1).Trim();
                    continue;
                }
                Match menu = MenuRow.Match(line);
                if (colon < 0 && menu.Success)
                {
                    menus.Add(new JObject
                    {
                        ["menuname"] = menu.Groups["name"].Value.Trim(),
                        ["menuquantity"] = menu.Groups["qty"].Value,
                        ["menuprice"] = menu.Groups["price"].Value,
                    });
                }
            }
            if (receipt["orderTime"] == null)
            {
                return Result(REFUSED, "영수증에서 주문시간을 찾을 수 없습니다.");
            }
            foreach (string field in ReceiptLabels.Values.Where(f => receipt[f] == null))
            {
                receipt[field] = "";
            }
            receipt["menu"] = menus;
            JObject answer = Result(SUCCESS, "");
            answer["receiptData"] = receipt;
            return answer;
        }

        /// <summary>Golf rooms (storeRoomNo = the room's tableseq): unlock (in use), practice (in use, practice minutes), roommove (the game
        /// moves to an unused room; the room left is locked and cleared). Rooms are the uploaded GolfTableList of the merchant whose golf stores
        /// (data.json) name the store code; a store no merchant names, or a room not there or not in use, is unknown.</summary>
        private JObject Golf(string api, JObject request)
        {
            string storeCode = (string)request["storeCode"];
            if (string.IsNullOrEmpty(storeCode))
            {
                return Result(REFUSED, "매장코드가 없습니다.");
            }
            JToken merchant = Data["merchants"].FirstOrDefault(m => m["golfStores"]?.Any(s => (string)s["storecode"] == storeCode) == true);
            if (merchant == null)
            {
                return Result(REFUSED, "등록되지 않은 매장입니다.");
            }
            Kept.TryGetValue((string)merchant["no"], out var lists);
            List<JObject> rooms = Rows(lists, "GolfTableList").Where(r => (int?)r["useflag"] != 0).ToList();
            JObject room = Room(rooms, (int?)request["storeRoomNo"]);
            if (room == null)
            {
                return Result(REFUSED, "등록되지 않은 룸입니다.");
            }
            switch (api)
            {
                case "unlock":
                    room["lockflag"] = 0;
                    room["roomstatus"] = 1;
                    return Result(SUCCESS, "잠금해제");
                case "practice":
                    int minutes = (int?)request["practiceTime"] ?? 0;
                    if (minutes <= 0)
                        return Result(REFUSED, "연습시간을 확인해 주세요.");
                    if ((int?)room["roomstatus"] == 2)
                        return Result(REFUSED, "이미 연습모드 진행 중입니다.");
                    room["lockflag"] = 0;
                    room["roomstatus"] = 2;
                    room["practicetime"] = minutes;
                    return Result(SUCCESS, "연습 " + minutes + "분");
                default:
                    JObject target = Room(rooms, (int?)request["targetRoomNo"]);
                    if (target == null || target == room)
                        return Result(REFUSED, "이동할 룸을 확인해 주세요.");
                    if ((int?)target["lockflag"] == 0)
                        return Result(REFUSED, "이동할 룸이 사용 중입니다.");
                    foreach (string field in new[] { "roomstatus", "holenumber", "usercount", "practicetime", "ispaid", "statusmessage", "coursename" })
                    {
                        JToken cleared = field == "statusmessage" || field == "coursename" ? (JToken)"" : 0;
                        target[field] = room[field] == null || room[field].Type == JTokenType.Null ? cleared : room[field];
                        room[field] = cleared.DeepClone();
                    }
                    target["lockflag"] = 0;
                    room["lockflag"] = 1;
                    return Result(SUCCESS, "룸 이동");
            }
        }

        /// <summary>The room with that number.</summary>
        private static JObject Room(List<JObject> rooms, int? number)
        {
            return rooms.FirstOrDefault(r => number != null && (int?)r["tableseq"] == number);
        }

        private static IEnumerable<JObject> Rows(Dictionary<string, List<JObject>> lists, string name)
        {
            List<JObject> rows = null;
            lists?.TryGetValue(name, out rows);
            return rows ?? Enumerable.Empty<JObject>();
        }

        /// <summary>Start-up: an app key (the one the POS already has, if this server gave it), a session, and whether the POS's version must or may be updated.</summary>
        private JObject AppInfo(JObject request)
        {
            if (Decrypt((string)request["appID"]) == null)
            {
                return Result(REFUSED, "appID를 읽을 수 없습니다.");
            }
            if (!Version.TryParse((string)request["appVersion"], out Version version))
            {
                return Result(REFUSED, "appVersion을 읽을 수 없습니다.");
            }
            string appKey = (string)request["appKeyID"];
            if (string.IsNullOrEmpty(appKey) || !AppKeys.Contains(appKey))
            {
                appKey = "AK" + Guid.NewGuid().ToString("N");
                AppKeys.Add(appKey);
            }
            JToken app = Data["app"];
            JObject answer = Result(SUCCESS, "");
            answer["appKeyID"] = appKey;
            answer["sessionID"] = Guid.NewGuid().ToString("N");
            answer["isMandatory"] = version < Version.Parse((string)app["mandatoryVersion"]) ? "Y" : "N";
            answer["isUpdate"] = version < Version.Parse((string)app["latestVersion"]) ? "Y" : "N";
            answer["isSystem"] = (bool)app["systemCheck"] ? "Y" : "N";
            answer["isNotice"] = Notices().Any() ? "Y" : "N";
            answer["noticeSeq"] = Notices().Select(n => (long)n["noticeSeq"]).DefaultIfEmpty(0).Max();
            answer["needReopen"] = false;
            return answer;
        }

        private JObject TermsList()
        {
            JObject answer = Result(SUCCESS, "");
            answer["termsList"] = new JArray(Data["terms"].Select(t => new JObject
            {
                ["type"] = t["type"],
                ["title"] = t["title"],
                ["sorting"] = t["sorting"],
                ["mandatory"] = t["mandatory"],
            }));
            return answer;
        }

        private string TermsPage(string type)
        {
            JToken term = Data["terms"].FirstOrDefault(t => (string)t["type"] == type);
            if (term == null)
                return "<html><body>약관이 없습니다.</body></html>";
            return "<html><head><meta charset=\"utf-8\"></head><body><h3>" + WebUtility.HtmlEncode((string)term["title"]) + "</h3><p>"
                 + WebUtility.HtmlEncode((string)term["content"]) + "</p></body></html>";
        }

        /// <summary>A merchant that signed up (data.json) gets its POS fixed code; opened tells whether a POS was already opened with it (re-registration).</summary>
        private JObject MerchantCheck(JObject request)
        {
            JToken merchant = Merchant((string)request["merchantNo"]);
            if (merchant == null || (string)merchant["businessNumber"] != (string)request["businessNumber"])
            {
                return Result(REFUSED, "가맹점번호 또는 사업자번호를 확인해 주세요. 가맹점 정보가 없습니다.");
            }
            string fixedCode = "FC" + merchant["no"];
            FixedCodes[fixedCode] = (string)merchant["no"];
            JObject answer = Result(SUCCESS, "");
            answer["fixedCode"] = fixedCode;
            answer["merchant"] = new JObject
            {
                ["no"] = merchant["no"],
                ["name"] = merchant["name"],
                ["ownerName"] = merchant["ownerName"],
                ["affSeq"] = merchant["affSeq"],
            };
            answer["opened"] = Registrations.ContainsKey(fixedCode);
            answer["legacyPcpos"] = merchant["legacyPcpos"] ?? false;
            return answer;
        }

        /// <summary>Opens the POS: the fixed code the check gave this merchant, every mandatory term agreed, on the device that sent it.</summary>
        private JObject QrOpen(JObject request)
        {
            string fixedCode = (string)request["fixedCode"];
            if (fixedCode == null || !FixedCodes.TryGetValue(fixedCode, out string merchantNo) || merchantNo != (string)request["merchantNo"])
            {
                return Result(REFUSED, "가맹점 확인을 먼저 해 주세요.");
            }
            string device = Decrypt((string)request["deviceID"]);
            if (device == null)
            {
                return Result(REFUSED, "기기 정보를 읽을 수 없습니다.");
            }
            var agreed = (request["terms"] as JArray)?.Values<string>().ToList() ?? new List<string>();
            JToken missing = Data["terms"].FirstOrDefault(t => (bool)t["mandatory"] && !agreed.Contains((string)t["type"]));
            if (missing != null)
            {
                return Result(REFUSED, missing["title"] + "에 동의해 주세요.");
            }
            Registrations[fixedCode] = new JObject
            {
                ["merchantNo"] = merchantNo,
                ["device"] = device,
                ["posName"] = request["posName"],
                ["posType"] = request["posType"],
                ["terms"] = new JArray(agreed.Where(t => t != null)),
            };
            FixedCodes.Remove(fixedCode);
            return Result(SUCCESS, "개설되었습니다.");
        }

        /// <summary>Asked before every login and before making the password: Y when the head office reset the merchant's password; resetType Y reports it done.
        /// An opened POS asks from its own device, or from a new one re-registering (its merchant check has just handed out the code, before API_QR_OPEN).</summary>
        private JObject ResetPassword(JObject request)
        {
            string fixedCode = (string)request["fixedCode"];
            if (fixedCode == null || !FixedCodes.ContainsKey(fixedCode) && !Registrations.ContainsKey(fixedCode))
            {
                return Result(REFUSED, "등록되지 않은 포스입니다.");
            }
            JObject answer = Result(SUCCESS, "");
            answer["resetFlag"] = "N";
            if (Registrations.TryGetValue(fixedCode, out JObject pos))
            {
                if ((string)pos["device"] != Decrypt((string)request["deviceID"]) && !FixedCodes.ContainsKey(fixedCode))
                {
                    return Result(REFUSED, "이 기기에서 개설된 포스가 아닙니다.");
                }
                string merchantNo = (string)pos["merchantNo"];
                if ((string)request["resetType"] == "Y")
                    PasswordResets.Remove(merchantNo);
                else if (PasswordResets.Contains(merchantNo))
                    answer["resetFlag"] = "Y";
            }
            return answer;
        }

        /// <summary>Login (type L, a new session) and keep-alive (type U, the same session): an opened POS, on the device that opened it, with an app key this server gave.</summary>
        private JObject Login(JObject request)
        {
            string fixedCode = (string)request["fixedCode"];
            if (fixedCode == null || !Registrations.TryGetValue(fixedCode, out JObject pos))
            {
                return Result(REFUSED, "개설되지 않은 포스입니다.");
            }
            if ((string)pos["device"] != Decrypt((string)request["deviceID"]))
            {
                return Result(LOGIND_DUPLICATED, "다른 기기에서 개설된 포스입니다.");
            }
            if (!AppKeys.Contains((string)request["appKeyID"] ?? ""))
            {
                return Result(LOGIN_REQUIRED, "앱 정보를 다시 받아 주세요.");
            }
            string loginType = (string)request["loginType"];
            if (loginType != "L" && loginType != "U")
            {
                return Result(REFUSED, "알 수 없는 로그인 종류 " + loginType);
            }
            if (loginType == "L" || pos["sessionID"] == null)
            {
                pos["sessionID"] = Guid.NewGuid().ToString("N");
            }
            JToken merchant = Merchant((string)pos["merchantNo"]);
            JObject answer = Result(SUCCESS, "");
            answer["appKeyID"] = request["appKeyID"];
            answer["sessionID"] = pos["sessionID"];
            answer["totalPosCnt"] = Registrations.Values.Count(r => (string)r["merchantNo"] == (string)pos["merchantNo"]).ToString();
            answer["totalAppPosCnt"] = "0";
            answer["latestAppVersion"] = Data["app"]["latestVersion"];
            answer["isNotice"] = Notices().Any() ? "1" : "0";
            answer["noticeSeq"] = Notices().Select(n => (long)n["noticeSeq"]).DefaultIfEmpty(0).Max().ToString();
            answer["affName"] = merchant["name"];
            answer["affAddr"] = merchant["addr"];
            answer["affNum"] = merchant["businessNumber"];
            answer["affOwName"] = merchant["ownerName"];
            answer["affNo"] = merchant["no"];
            answer["affTelNo"] = merchant["telNo"];
            answer["affSeq"] = int.Parse((string)merchant["affSeq"]);
            answer["mmbsType"] = merchant["mmbsType"];
            answer["payType"] = merchant["payType"];
            answer["isSmartOrderMerchant"] = merchant["isSmartOrderMerchant"];
            return answer;
        }

        /// <summary>Store open (1) or closed (0) for an opened POS, with an app key this server gave; a smart-order merchant's smart orders
        /// taken on the web that wait and that were cancelled come from data.json (smartOrders).</summary>
        private JObject ChangeSalesStatus(JObject request)
        {
            string fixedCode = (string)request["fixedCode"];
            if (fixedCode == null || !Registrations.ContainsKey(fixedCode))
            {
                return Result(REFUSED, "개설되지 않은 포스입니다.");
            }
            if (!AppKeys.Contains((string)request["appKeyID"] ?? ""))
            {
                return Result(LOGIN_REQUIRED, "앱 정보를 다시 받아 주세요.");
            }
            JToken merchant = Merchant((string)Registrations[fixedCode]["merchantNo"]);
            JToken orders = (string)merchant["isSmartOrderMerchant"] == "Y" ? merchant["smartOrders"] : null;
            var waiting = orders?["waiting"]?.Values<string>().ToList() ?? new List<string>();
            var cancelled = orders?["cancelled"]?.Values<string>().ToList() ?? new List<string>();
            JObject answer = Result(SUCCESS, "");
            answer["salesFlag"] = (int?)request["salesFlag"] ?? 0;
            answer["waitingOrderCount"] = waiting.Count;
            answer["deliveryCancelCount"] = cancelled.Count;
            answer["waitingOrderSeq"] = new JArray(waiting);
            answer["deliveryCancelSeq"] = new JArray(cancelled);
            return answer;
        }

        /// <summary>Notices, newest first, ten a page (pageNo from 1).</summary>
        private JObject NoticeList(JObject request)
        {
            if (!int.TryParse((string)request["pageNo"], out int page) || page < 1)
            {
                return Result(REFUSED, "pageNo를 확인해 주세요.");
            }
            var notices = Notices().OrderByDescending(n => (long)n["noticeSeq"]).ToList();
            JObject answer = Result(SUCCESS, "");
            answer["noticeListCnt"] = notices.Count.ToString();
            answer["isNextPage"] = page * NoticePageSize < notices.Count ? "Y" : "N";
            answer["noticeList"] = new JArray(notices.Skip((page - 1) * NoticePageSize).Take(NoticePageSize).Select(n => new JObject
            {
                ["noticeSeq"] = n["noticeSeq"].ToString(),
                ["noticeTitle"] = n["noticeTitle"],
                ["regDate"] = n["regDate"],
            }));
            return answer;
        }

        private JObject Notice(JObject request)
        {
            JToken notice = Notices().FirstOrDefault(n => n["noticeSeq"].ToString() == (string)request["noticeSeq"]);
            if (notice == null)
            {
                return Result(REFUSED, "공지가 없습니다.");
            }
            JObject answer = Result(SUCCESS, "");
            answer["noticeTitle"] = notice["noticeTitle"];
            answer["noticeContent"] = notice["noticeContent"];
            answer["regDate"] = notice["regDate"];
            return answer;
        }

        private IEnumerable<JToken> Notices()
        {
            return Data["notices"] ?? new JArray();
        }

        private JToken Merchant(string merchantNo)
        {
            return Data["merchants"].FirstOrDefault(m => merchantNo != null && (string)m["no"] == merchantNo);
        }

        /// <summary>A field the POS encrypted with its RsaPublicKey (EncUtill.getRSAEncStringByChilkat); null when it can't be read.</summary>
        public string Decrypt(string base64)
        {
            if (string.IsNullOrEmpty(base64))
                return null;
            try
            {
                return Encoding.UTF8.GetString(privateKey.Decrypt(Convert.FromBase64String(base64), false));
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException)
            {
                return null;
            }
        }

        private static Dictionary<string, string> Lists(params string[] names)
        {
            return names.ToDictionary(n => n, n => n);
        }

        private static JObject Result(string code, string message)
        {
            return new JObject { ["resultCode"] = code, ["resultMsg"] = message };
        }
    }
}
