/*
 * Runs a single login session over a set of domestic and foreign quote, trade and account client
 * objects, driven by a SOAP trade web service. PFCLogin checks the user against that service and
 * fills a shared UserInfo. It then loads server addresses and calls Start, which builds the
 * reference tables, opens the session logs, wires error handlers and starts each client the user
 * is authorised for. stop tears all of this down and runs at the start of every login. Most public
 * PFC methods first check the login flag, log the call and answer from DataTables filled during
 * Start. In-memory market-if-touched conditions, working orders and open positions are updated by
 * internal callbacks that receive quote and reply data.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Net;
using System.Runtime.InteropServices;
using System.Web.Services.Protocols;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RENVORIO
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.Data;
    using System.Net;

	/// <remarks/>
	public class RENVORIO
	{
        public delegate void errorEventHandler(string msg);
        public delegate void loginStatusEventHandler(string msg);
        /// <summary>
        /// Parameters follow the column order INIDATA reads from a future row: class name,
        /// commodity id, description, settlement month, then max and min price, all as strings.
        /// </summary>
        public delegate void futureDataEventHandler(string Class, string COMMODITYID, string desc, string month, string MaxPrice, string MinPrice);
        /// <summary>
        /// Same order as the future handler, with call/put and strike price inserted after the
        /// settlement month, matching how INIDATA reads an option row.
        /// </summary>
        public delegate void optionDataEventHandler(string Class, string COMMODITYID, string desc, string month, string cp, string strikePrice, string MaxPrice, string MinPrice);
        /// <summary>
        /// count is the total number of stored conditions and recordno is a 1-based position, both
        /// as strings, as GetMITCondition raises it once per row.
        /// </summary>
        public delegate void MITConditionEventHandler(String count, String recordno, String ProductId, String Condition, String Price);
        /// <summary>
        /// Raised by the match callback when a stored condition is reached; the three values are
        /// the strings MITAddCondition stored, not the traded price.
        /// </summary>
        public delegate void MITEventHandler(String ProductId, String Condition, String Price);

		/// <summary>
		/// Filled from the flow-group zip in getINIData; the dictionary below is created empty at
		/// the same time.
		/// </summary>
		private DataTable _FlowGroup;
		private Dictionary<string, string> _FlowGroupData;
		/// <summary>
		/// Loaded from tblErrorMapping in getINIData and handed to DTradeLib in Start, which is why
		/// InitializeAll has to run before that assignment.
		/// </summary>
		private DataTable _ErrorMapping;

		/// <summary>
		/// Static, so one web service proxy is shared by every instance in the process; each login
		/// and the three-argument PFCUploadLog replace it.
		/// </summary>
		internal static global::RENVORIO.SOLNOBEXTrans.TradeLogic _WSDataSet;
		/// <summary>
		/// Static backing field for the LogMatchData property, so setting it on one instance
		/// changes it for all instances.
		/// </summary>
		internal static bool _LogMatchData;

		/// <summary>
		/// Maps a market commodity number to a contract size; rebuilt by getCntsize on each Start
		/// and read by PFCGetBaseData.
		/// </summary>
		private DataTable _Cntsize;
		/// <summary>
		/// Future and option tables come straight from the unzipped internal data set in
		/// getINIData, keyed on Commodity_Id.
		/// </summary>
		private DataTable _FutureData;
		private DataTable _OptionData;
		/// <summary>
		/// Background thread that PFCDoINIData starts to replay the reference rows through the
		/// PFCFutures and PFCOptions events.
		/// </summary>
		private Thread _threadINIData;
		/// <summary>
		/// Created at the end of Start with the session log folder, so each successful login gets a
		/// new instance.
		/// </summary>
		private AutoOrderManager mobj_AutoOrderManager;

        /// <remarks/>
        public virtual event errorEventHandler PFCErrorData;

        /// <remarks/>
        public virtual event loginStatusEventHandler PFCloginStatus;

        /// <remarks/>
        public virtual event futureDataEventHandler PFCFutures;

        /// <remarks/>
        public virtual event optionDataEventHandler PFCOptions;

        /// <remarks/>
        public virtual event MITConditionEventHandler MITCondition;

        /// <remarks/>
        public virtual event MITEventHandler MIT;


        /// <summary>
        /// Set true only after every login check passes, or through showLoginMessage(true); stop
        /// and any failed login clear it.
        /// </summary>
        private bool bolLoginStatusFlag = false;

        /// <remarks/>
        public bool LogMatchData
        {
            set { _LogMatchData = value; }
            get { return _LogMatchData; }
        }

        /// <remarks/>
        public string[] UserOrderSet
        {
            get
            {
                int idx = 0;
                // Copies the customer ids of the order settings in dictionary enumeration order;
                // stop replaces userInfo, so after a logout or a failed login this returns an
                // empty array.
                String[] s = new String[userInfo.OrderSettingData.Keys.Count];
                foreach (String key in userInfo.OrderSettingData.Keys)
                {
                    s[idx] = key;
                    idx++;
                }
                return s;
            }
        }

        /// <remarks/>
        public string SignId
        {
            get
            {
                // signid is filled during login, from the user profile on the full path or from
                // the matching customer row on the internal path.
                return userInfo.signid.Trim();
            }
        }

        /// <remarks/>
        public string MarketInfoServerIp
        {
            get
            {
                // These four values come from the login-specific connection row that
                // displayConnection reads; before that they hold whatever the client objects
                // started with.
                return DQuoteLib.ServerIP;
            }
        }

        /// <remarks/>
        public string MarketInfoServerPort
        {
            get
            {
                return DQuoteLib.Port;
            }
        }

        /// <remarks/>
        public string TradeServerIp
        {
            get
            {
                return DTradeLib.ServerIP;
            }
        }

        /// <remarks/>
        public string TradeServerPort
        {
            get
            {
                return DTradeLib.Port;
            }
        }

        /// <remarks/>
        public bool loginStatusFlag
        {
            get
            {
                return bolLoginStatusFlag;
            }
        }

		/// <summary>
		/// Per-session folder under the dated log folder, named user id plus a millisecond time
		/// stamp; every session log and every client LogPath points here.
		/// </summary>
		private String CURLOG_FOLDER = "";

		/// <summary>
		/// iniTable replaces these three tables on every Start, so conditions, working orders and
		/// positions collected before a new login are dropped.
		/// </summary>
		private DataTable m_dtMITCondition = new DataTable();
		private DataTable m_dtWorkingOrder = new DataTable();
		private DataTable m_dtUnLiquidation = new DataTable();
		/// <summary>
		/// Foreign reference tables start empty and are replaced in Start only when the user is
		/// external and the foreign zip loads without error.
		/// </summary>
		private DataTable _ForignContract = new DataTable();
		private DataTable _ForignExchange = new DataTable();
		private DataTable _ForignSymbol = new DataTable();

		/// <summary>
		/// Tracking switches: while false, the reply callbacks ignore incoming data and the getters
		/// hand back an emptied table.
		/// </summary>
		private bool blWorkingOrder = false;
		private bool blUnLiquidationOrder = false;
        /// <summary>
        /// Host part of the web service address, later passed to WS_getConnectionListByLogin to
        /// pick the connection row for this login.
        /// </summary>
        private String loginIp = "";

		private UserInfo userInfo = new UserInfo();

        /// <summary>
        /// Root of all log folders under API_FOLDER; also the folder that LogInfo uploads from.
        /// </summary>
        private String LOG_FOLDER = "";
        private String FolderName = "";
        /// <remarks/>
        public string API_FOLDER = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\ZENDAVEX\\API\\";

        /// <remarks/>
        public FTrade FTradeLib = new FTrade();
        /// <remarks/>
        public FQuote FQuoteLib = new FQuote();
        /// <remarks/>
        public DQuote DQuoteLib = new DQuote();
        /// <remarks/>
        public SQuote SQuoteLib = new SQuote();
        /// <remarks/>
        public DTrade DTradeLib = new DTrade();
        /// <remarks/>
        public DAccount DAccountLib = new DAccount();
        /// <remarks/>
        public FAccount FAccountLib = new FAccount();
		/// <remarks/>
		public Notice NoticeLib = new Notice();
		/// <remarks/>
		public string ORDSRC = "";
		/// <summary>
		/// Static per-index-kind order quantity limits shared by all instances, persisted to
		/// MaxOrderQty.txt and reloaded at each Start.
		/// </summary>
		internal static Dictionary<string, int> dicMaxOrderQty = new Dictionary<string, int>();
		/// <summary>
		/// Default of 60, replaced at login from the third field of WS_APIINFO when that reply has
		/// at least three fields.
		/// </summary>
		internal static double intervalSeconds = 60;

		/// <summary>
		/// True while INIDATA is running; PFCDoINIData checks it so it does not start a second
		/// replay thread.
		/// </summary>
		private Boolean _findINIdata = false;

        /// <remarks/>
        public RENVORIO()
        {
            // TODAYLOG_FOLDER is declared below, but field initialisers run before the constructor
            // body, so this assignment is the value that remains.
            LOG_FOLDER = API_FOLDER + "Log\\";
            // The date is taken once here, so an object that lives past midnight keeps logging
            // under the date it was created.
            TODAYLOG_FOLDER = LOG_FOLDER + System.DateTime.Now.ToString("yyyyMMdd") + "\\";
        }
        /// <remarks/>
        public String TODAYLOG_FOLDER = "";

        /// <remarks/>
        public virtual void PFCLogin(String userid, String password, String webService)
        {
            try
            {
                // Closes any previous session's clients and logs and resets userInfo; it also
                // clears the login flag, so the branch below is entered.
                stop();

                // Null arguments become empty strings so the later Split, Trim and Substring calls
                // act on a string.
                userid = userid == null ? "" : userid;
                password = password == null ? "" : password;
                webService = webService == null ? "" : webService;

                // Keeps the text before the first colon, e.g. "host:8080" gives "host"; an address
                // without a colon is kept whole.
                loginIp = webService.Split(':')[0];

				// The millisecond time stamp gives repeated logins on the same day separate
				// folders.
				FolderName = userid + "_" + DateTime.Now.ToString("HHmmssfff");
				CURLOG_FOLDER = TODAYLOG_FOLDER + FolderName;

				String APIVersion = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion.ToString();
                // The info log lives directly in API_FOLDER, one file name per user id, not in the
                // session folder.
                _InfoLOG = new WriterLOG("INFO" + userid, API_FOLDER , false, false, true);
                _InfoLOG.WriteEntryDataNotime("USERID:" + userid);
                _InfoLOG.WriteEntryDataNotime("LOGINIP:" + webService);
				_InfoLOG.WriteEntryDataNotime("VERSION:" + APIVersion);

                if (!loginStatusFlag)
                {
					userInfo.UserId = userid;

                    // The proxy is created and Discover is called before the user id and password
                    // checks, so those checks only run after the service answers.
                    _WSDataSet = new global::RENVORIO.SOLNOBEXTrans.TradeLogic();
                    _WSDataSet.Url = "http://" + webService + "/WS_VIP400Trade/TradeLogic.asmx";
                    _WSDataSet.Discover();

                    // Each rejection goes through showLoginMessage(false), which clears the flag,
                    // closes the info log and raises PFCloginStatus.
                    if (userid == "")
                    {
						showLoginMessage(false, "使用者密碼未設定!");
                        return;
                    }

                    if (password.Trim() == "")
                    {
                        showLoginMessage(false, "密碼不能為空!");
                        return;
                    }


					// The first four characters of the user id form the company code with an F00
					// prefix and the rest is the login name; e.g. "ABCD5678" gives "F00ABCD" and
					// "5678". A user id shorter than four characters throws here and ends in the
					// generic failure of the outer catch.
					String company = "F00" + userid.Substring(0, 4);
					String userlogin = userid.Substring(4);

					DataSet ds = new DataSet();

					#region 特殊流程

					// The reply is split on '|' into recommended version, minimum version and
					// interval; with fewer than three fields the version check is skipped.
					string ApiInfo = _WSDataSet.WS_APIINFO();
					string[] ApiInformation = ApiInfo.Split('|');
					if (ApiInformation.Length > 2)
					{
						Version tempAPIVersion; Version.TryParse(APIVersion, out tempAPIVersion);
						Version tempVersion; Version.TryParse(ApiInformation[0], out tempVersion);
						Version tempMinversion; Version.TryParse(ApiInformation[1], out tempMinversion);
						// Dots are removed before parsing, so "6.0" becomes "60" and sets 60; text
						// that does not parse makes TryParse write 0.
						double.TryParse(ApiInformation[2].Replace(".", ""), out intervalSeconds);

						// Being below the recommended version only raises an error message; being
						// below the minimum version refuses the login.
						if (tempAPIVersion < tempVersion)
							errorMessage("建議更新目前版本" + ApiInformation[0]);
						if (tempAPIVersion < tempMinversion)
						{
							errorMessage("請更新使用目前版本" + ApiInformation[0]);
							showLoginMessage(false, "請更新使用目前版本" + ApiInformation[0]);
							return;
						}
					}

					#endregion 特殊流程

					// The password is sent encoded by Function.fh_EncString together with the
					// company code and login name split off above.
					DataSet ds1 = _WSDataSet.WS_OPENGW_LOGIN_ENCODE("", company, userlogin, Function.fh_EncString(password));
					// The first row of the result table carries ErrorCode; any value other than
					// "00000" is refused and its Error text is shown as the login message.
					if (ds1.Tables["result"].Rows.Count == 0)
					{
						showLoginMessage(false, "登入失敗!");
						return;
					}

					if (ds1.Tables["result"].Rows[0]["ErrorCode"].ToString() != "00000")
					{
						showLoginMessage(false, ds1.Tables["result"].Rows[0]["Error"].ToString());
						return;
					}

					#region 特殊流程
					userInfo.Company = company;

					// VIPUserId comes from the first order-setting row; with no rows it keeps the
					// default of the freshly reset UserInfo.
					if (ds1.Tables["tblUserOrderSet"].Rows.Count > 0)
						userInfo.VIPUserId = ds1.Tables["tblUserOrderSet"].Rows[0]["userid"].ToString();

					//webservice check
					String result = _WSDataSet.WS_LoginCheck(userInfo.VIPUserId, "api", APIVersion);
					// WS_LoginCheck returns an empty string on success; any other text is a
					// refusal reason shown as is.
					if (result != "")
					{
						showLoginMessage(false, result);
						return;
					}

					// Each row becomes a CustomerRow keyed by CustomerId and a repeated id keeps
					// its first row. External and Stock are overwritten on every pass, so the last
					// row decides them, with "0" meaning false and any other value true.
					foreach (DataRow tblDataRow in ds1.Tables["tblUserOrderSet"].Rows)
					{
						CustomerRow tmpRow = new CustomerRow();
						tmpRow.CustomerId = tblDataRow["CustomerId"].ToString().Trim();
						tmpRow.CustomerDesc = tblDataRow["CustomerDesc"].ToString().Trim();
						tmpRow.DefualtOffSetFlag = tblDataRow["DefualtOffSetFlag"].ToString().Trim();
						tmpRow.IBNO = tblDataRow["IBNO"].ToString().Trim();
						tmpRow.FutureId = tblDataRow["FutureId"].ToString().Trim();
						tmpRow.Company = tblDataRow["Company"].ToString().Trim();
						tmpRow.CustomerName = tblDataRow["CustomerName"].ToString().Trim();
						tmpRow.signId = tblDataRow["signId"].ToString().Trim();
						tmpRow.OrderFlag = tblDataRow["OrderFlag"].ToString();
						userInfo.External = tblDataRow["isExternal"].ToString() == "0" ? false : true;
						userInfo.Stock = tblDataRow["isStock"].ToString() == "0" ? false : true;

						if (!userInfo.OrderSettingData.ContainsKey(tmpRow.CustomerId)) userInfo.OrderSettingData.Add(tmpRow.CustomerId, tmpRow);
					}

					_InfoLOG.WriteEntryDataNotime("VIPUserId:" + userInfo.VIPUserId);

					#endregion 特殊流程


					#region 特殊流程
					// The service returns the data XML and its schema as two strings; the data is
					// read first and the schema after it.
					string[] retvalue = _WSDataSet.WS_getUserInfoWithEncodedPWD(userInfo.VIPUserId);
					StringReader xmlStrread = new StringReader(retvalue[0]);
					StringReader schemaread = new StringReader(retvalue[1]);
					ds.ReadXml(xmlStrread);
					ds.ReadXmlSchema(schemaread);
					#endregion 特殊流程



					// Only a non-empty "userInfo" table lets the login continue; the fields below
					// are read from the first row of the first table.
					if (ds.Tables.Count > 0 && ds.Tables["userInfo"].Rows.Count > 0)
					{
						#region linemode
						// A blank linemode counts as "0"; only "1" binds the login to the
						// addresses in TradeClientIp.
						string linemode = (ds.Tables[0].Rows[0]["linemode"].ToString().Trim() != "" ? ds.Tables[0].Rows[0]["linemode"].ToString().Trim() : "0");
						string ips = (ds.Tables[0].Rows[0]["TradeClientIp"].ToString().Trim() != "" ? ds.Tables[0].Rows[0]["TradeClientIp"].ToString().Trim() : "");

						String[] ip;
						// With linemode "1", every address DNS lists for this host is compared as
						// text with TradeClientIp, which holds one address or a
						// semicolon-separated list. An empty TradeClientIp leaves ipmatch false,
						// so the login is refused.
						if (linemode == "1")
						{
							String HostName = Dns.GetHostName();
							IPHostEntry IpEntry = Dns.GetHostEntry(HostName);
							IPAddress[] IpAddr = IpEntry.AddressList;

							bool ipmatch = false;
							if (ips != "")
							{
								if (ips.IndexOf(";") != -1)
								{
									ip = ips.Split(';');
									foreach (IPAddress a in IpAddr)
									{
										foreach (String se in ip)
										{
											if (a.ToString() == se)
											{
												ipmatch = true;
												break;
											}
										}
										if (ipmatch)
										{
											break;
										}
									}
								}
								else
								{
									foreach (IPAddress a in IpAddr)
									{
										if (a.ToString() == ips)
										{
											ipmatch = true;
											break;
										}
									}
								}
							}
							if (ipmatch == false)
							{
								showLoginMessage(false, "登入IP錯誤，請使用申請的IP登入");
								return;
							}
						}
						#endregion linemode

						#region 資料初始化
						userInfo.checkmode = ds.Tables[0].Rows[0]["checkmode"].ToString();

						userInfo.signid = ds.Tables[0].Rows[0]["signid"].ToString();
                        _InfoLOG.WriteEntryDataNotime("ID:" + userInfo.signid);
					
						// checkmode "1" or "2" requires the certificate signature check;
						// verifySignComponent reports its own failure before returning false.
						if (userInfo.checkmode == "1" || userInfo.checkmode == "2")
						{
							if (!verifySignComponent()) return;
						}
						// A missing APIflag counts as "N", which the check further down refuses.
						userInfo.APIstatus = ds.Tables[0].Rows[0]["APIflag"] == DBNull.Value ? "N" : ds.Tables[0].Rows[0]["APIflag"].ToString();

						// A null counts value defaults to 5; text that is not an integer throws
						// and ends in the generic login failure.
						userInfo.counts = ds.Tables[0].Rows[0]["counts"] == DBNull.Value ? 5 : int.Parse(ds.Tables[0].Rows[0]["counts"].ToString());

						// The authority string is split on commas or semicolons; positions 0 to 3
						// are domestic quote, foreign quote, domestic trade and foreign trade, and
						// "0" means off. E.g. "1,0;1,0" enables domestic only. Fewer than four
						// parts throws and fails the login.
						string[] ConnectAuthority = ds.Tables[0].Rows[0]["ConnectAuthority"].ToString().Split(new Char[] { ',', ';' });
						userInfo.AuthDQuote = ConnectAuthority[0] == "0" ? false : true;
						userInfo.AuthFQuote = ConnectAuthority[1] == "0" ? false : true;
						userInfo.AuthDTrade = ConnectAuthority[2] == "0" ? false : true;
						userInfo.AuthFTrade = ConnectAuthority[3] == "0" ? false : true;

						// APICounts holds semicolon-separated groups for trade, account, quote and
						// an optional combine group, each written as "domestic,foreign". E.g.
						// "3,2;1,1;5,0" sets trade counts 3 and 2, account counts 1 and 1, and
						// quote counts 5 and 0; text that does not parse gives 0.
						if (ds.Tables[0].Columns.Contains("APICounts"))
						{
							string[] tmp = ds.Tables[0].Rows[0]["APICounts"].ToString().Split(new Char[] { ';' });
							if (tmp.Length >= 3)
							{
								if (tmp[0].Split('.').Length != 0)
								{
									int tempdtradecounts = 0, tempftradecounts = 0;
									int.TryParse(tmp[0].Split(new Char[] { ',' })[0], out tempdtradecounts);
									int.TryParse(tmp[0].Split(new Char[] { ',' })[1], out tempftradecounts);

									userInfo.dtradecounts = tempdtradecounts;
									userInfo.ftradecounts = tempftradecounts;
								}
								if (tmp[1].Split('.').Length != 0)
								{
									int tempdaccountcounts= 0, tempfaccountcounts= 0;
									int.TryParse(tmp[1].Split(new Char[] { ',' })[0], out tempdaccountcounts);
									int.TryParse(tmp[1].Split(new Char[] { ',' })[1], out tempfaccountcounts);

									userInfo.daccountcounts = tempdaccountcounts;
									userInfo.faccountcounts = tempfaccountcounts;
								}
								if (tmp[2].Split('.').Length != 0)
								{
									int tempdquotecounts = 0, tempfquotecounts =0;
									int.TryParse(tmp[2].Split(new Char[] { ',' })[0], out tempdquotecounts);
									int.TryParse(tmp[2].Split(new Char[] { ',' })[1], out tempfquotecounts);

									userInfo.dquotecounts = tempdquotecounts;
									userInfo.fquotecounts = tempfquotecounts;
								}

								if (tmp.Length > 3 && tmp[3].Split('.').Length != 0)
								{
									int tempdcombinecounts = 0, tempfcombinecounts = 0;
									int.TryParse(tmp[3].Split(new Char[] { ',' })[0], out tempdcombinecounts);
									int.TryParse(tmp[3].Split(new Char[] { ',' })[1], out tempfcombinecounts);

									userInfo.dcombinecounts = tempdcombinecounts;
									userInfo.fcombinecounts = tempfcombinecounts;
								}
							}
						}


						//使用VIP改版參數
						try
						{
							// A missing VIPType column throws and falls back to ""; "H" later
							// selects the speedy order-reply query in getOrderData.
							if (ds.Tables[0].Rows[0]["VIPType"].ToString().Trim() == "H")
								userInfo.AS400 = "H";
							else
								userInfo.AS400 = "";
						}
						catch (Exception ex)
						{
							userInfo.AS400 = "";
						}

						try
						{
							// An empty or missing APIODRSRC falls back to "r"; Start may still
							// override it with ORDSRC.
							userInfo.APIODRSRC = ds.Tables[0].Rows[0]["APIODRSRC"].ToString().Trim();
							if (userInfo.APIODRSRC.Trim().Length == 0)
								userInfo.APIODRSRC = "r";
						}
						catch (Exception ex)
						{
							userInfo.APIODRSRC = "r";
						}
						#endregion 資料初始化

						#region 判斷是否登入成功

						// APIflag is compared case-insensitively; "N", or no authority on any of
						// the four channels, refuses use of the API.
						if (userInfo.APIstatus.ToUpper() == "N" || (userInfo.AuthDQuote == false && userInfo.AuthDTrade == false && userInfo.AuthFQuote == false && userInfo.AuthFTrade == false))
                        {
                            showLoginMessage(false, "無法使用API!");
                            return;
                        }

                        // The flag is set before displayConnection and Start because Start does
                        // nothing unless it is true.
                        bolLoginStatusFlag = true;

                        displayConnection();
                        Start();

                        showLoginMessage(true, "登入成功!");
                    }
                    else
                    {
                        showLoginMessage(false, "查無此使用者,請重新輸入!");
                    }

					#endregion 判斷是否登入成功
				}
            }
            catch (Exception ex)
            {
                showLoginMessage(false, "登入失敗!");
                errorMessage("login():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <summary>
        /// With bolVIP true this simply runs the public login. Otherwise it runs a shorter flow
        /// without the version check, IP binding, signature check or displayConnection, and it uses
        /// fixed user settings in place of the server profile.
        /// </summary>
        internal virtual void PFCLogin(String userid, String password, String webService , bool bolVIP)
        {
			if (bolVIP)
			{
				PFCLogin(userid, password, webService);
				return;
			}

			try
            {

                stop();

                userid = userid == null ? "" : userid;
                password = password == null ? "" : password;
                webService = webService == null ? "" : webService;

                loginIp = webService.Split(':')[0];

				FolderName = userid + "_" + DateTime.Now.ToString("HHmmssfff");
				CURLOG_FOLDER = TODAYLOG_FOLDER + FolderName;

                _InfoLOG = new WriterLOG("INFO" + userid, API_FOLDER, false, false, true);
                _InfoLOG.WriteEntryDataNotime("USERID:" + userid);
                _InfoLOG.WriteEntryDataNotime("LOGINIP:" + webService);
                _InfoLOG.WriteEntryDataNotime("VERSION:" + FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion.ToString());

                if (!loginStatusFlag)
                {
                    userInfo.UserId = userid;

                    _WSDataSet = new global::RENVORIO.SOLNOBEXTrans.TradeLogic();
                    _WSDataSet.Url = "http://" + webService + "/WS_VIP400Trade/TradeLogic.asmx";
                    _WSDataSet.Discover();

					if (userid == "")
					{
						showLoginMessage(false, "使用者密碼未設定!");
						return;
					}

					if (password.Trim() == "")
					{
						showLoginMessage(false, "密碼不能為空!");
						return;
					}

					String company = "F00" + userid.Substring(0, 4);
					String userlogin = userid.Substring(4);

					DataSet ds = new DataSet();

					DataSet ds1 = _WSDataSet.WS_OPENGW_LOGIN_ENCODE("", company, userlogin, Function.fh_EncString(password));
					if (ds1.Tables["result"].Rows.Count == 0)
					{
						showLoginMessage(false, "登入失敗!");
						return;
					}

					if (ds1.Tables["result"].Rows[0]["ErrorCode"].ToString() != "00000")
					{
						showLoginMessage(false, ds1.Tables["result"].Rows[0]["Error"].ToString());
						return;
					}

                    #region 特殊流程

                    // Only order-setting rows whose CustomerId equals the login name are used;
                    // each match sets VIPUserId, Company and signid, so with several matches the
                    // last one wins.
                    foreach (DataRow tblDataRow in ds1.Tables["tblUserOrderSet"].Select("CustomerId='"+ userlogin+"'"))
                    {
                        userInfo.VIPUserId = tblDataRow["userid"].ToString();

                        CustomerRow tmpRow = new CustomerRow();
                        tmpRow.CustomerId = tblDataRow["CustomerId"].ToString().Trim();
                        tmpRow.CustomerDesc = tblDataRow["CustomerDesc"].ToString().Trim();
                        tmpRow.DefualtOffSetFlag = tblDataRow["DefualtOffSetFlag"].ToString().Trim();
                        tmpRow.IBNO = tblDataRow["IBNO"].ToString().Trim();
                        tmpRow.FutureId = tblDataRow["FutureId"].ToString().Trim();
                        tmpRow.Company = tblDataRow["Company"].ToString().Trim();
                        tmpRow.CustomerName = tblDataRow["CustomerName"].ToString().Trim();
                        tmpRow.signId = tblDataRow["signId"].ToString().Trim();
                        tmpRow.OrderFlag = tblDataRow["OrderFlag"].ToString().Trim();
                        userInfo.Company = tmpRow.Company;
                        userInfo.signid = tmpRow.signId;
                        if (!userInfo.OrderSettingData.ContainsKey(tmpRow.CustomerId)) userInfo.OrderSettingData.Add(tmpRow.CustomerId, tmpRow);
                    }

                    _InfoLOG.WriteEntryDataNotime("VIPUserId:" + userInfo.VIPUserId);
                    #endregion 特殊流程


                    _InfoLOG.WriteEntryDataNotime("ID:" + userInfo.signid);
                    // Fixed values replace the server profile on this path; checkmode is set to
                    // "1" but verifySignComponent is not called here.
                    userInfo.checkmode = "1";
                    userInfo.APIstatus = "Y";
                    userInfo.counts = 0;
                    userInfo.AS400 = "";
                    userInfo.APIODRSRC = "r";

					// Start runs without displayConnection on this path, so the clients keep
					// whatever server addresses and IP lists they already hold.
					bolLoginStatusFlag = true;

					Start();
					showLoginMessage(true, "登入成功!");
				}
			}
			catch (Exception ex)
			{
				showLoginMessage(false, "登入失敗!");
				errorMessage("login():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
			}
		}
       /// <remarks/>
		public void PFCLogout()
        {
			try
			{
				// Does nothing, and raises no event, when no session is active.
				if (bolLoginStatusFlag)
				{
					_APIActionLog.WriteEntryData("PFCLogout");
					_InfoLOG.WriteEntryDataNotime("Logout");

                    stop();

					showLoginMessage(false, "登出成功!");
				}
            }
            catch (Exception ex)
            {
                errorMessage("logout():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <remarks/>
        public int PFCGetBaseData(String item)
        {
            try
            {
                item = item == null ? "" : item;

				if (!checkloginStatusFlag()) return 0;

				_APIActionLog.WriteEntryData(string.Format("PFCGetBaseData- item:'{0}'", item));

                // Looks up the contract size by market commodity number and returns 0 for an
                // unknown item. A quote character in item makes the filter expression invalid; the
                // exception is reported and 0 is returned.
                if (_Cntsize.Select("mktcomno='" + item + "'").Length > 0)
                    return (int) _Cntsize.Select("mktcomno='" + item + "'")[0]["cntsize"];
				else
					return 0;
			}
            catch (Exception ex)
            {
                errorMessage("PFCGetBaseData():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
            
            return 0;

        }

        /// <remarks/>
        public void PFCDoINIData()
        {
            try
            {
                if (!checkloginStatusFlag()) return;

                _APIActionLog.WriteEntryData("PFCDoINIData");

                // Replays every future and option row through the events on a new thread; the call
                // is skipped while an earlier replay is still running.
                if (!_findINIdata)
                {
                    _threadINIData = new Thread(new ThreadStart(INIDATA));
                    _threadINIData.Start();
                }
            }
            catch (Exception ex)
            {
                errorMessage("PFCDoINIData():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <remarks/>
        public string PFCFindNativeNatureCN(String pid)
        {
			if (!checkloginStatusFlag()) return "";

			pid = pid == null ? "" : pid;

			_APIActionLog.WriteEntryData(string.Format("PFCFindNativeNatureCN- pid:'{0}'", pid));

            // The result comes from Function.findNativeNatureCN; this method only adds the login
            // check, null handling and action log.
            return Function.findNativeNatureCN(pid);
        }
        /// <remarks/>
        public void PFCSetMaxOrderQty(string index_kind, int qty)
        {
			if (!checkloginStatusFlag()) return;

			try
            {
                index_kind = index_kind == null ? "" : index_kind;

				_APIActionLog.WriteEntryData(string.Format("PFCSetMaxOrderQty- index_kind:'{0}',qty='{1}'", index_kind, qty));

                // The kind is accepted when it contains at least one of the digits 1 to 8
                // anywhere, e.g. "1" or "A3" but not "9"; qty is stored without any range check.
                if (index_kind.IndexOfAny("12345678".ToArray()) == -1) return;

                if (dicMaxOrderQty.ContainsKey(index_kind))
                    dicMaxOrderQty[index_kind] = qty;
                else
                    dicMaxOrderQty.Add(index_kind, qty);

                // The whole file is rewritten from the dictionary, one "key:qty" line per entry in
                // code page 950, the format iniMaxOrderQty reads back.
                String tmplogcontent = "";
                foreach (String s in dicMaxOrderQty.Keys)
                {
                    tmplogcontent += s + ":" + dicMaxOrderQty[s] + Environment.NewLine;
                }
                System.IO.File.WriteAllText(API_FOLDER + "MaxOrderQty.txt", tmplogcontent, Encoding.GetEncoding(950));
            }
            catch (Exception ex)
            {
                errorMessage("PFCSetMaxOrderQty():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }
        /// <remarks/>
        public int PFCGetMaxOrderQty(string index_kind)
        {
			if (!checkloginStatusFlag()) return 0;

			index_kind = index_kind == null ? "" : index_kind;

			_APIActionLog.WriteEntryData(string.Format("PFCGetMaxOrderQty- index_kind:'{0}'", index_kind));
			// Unknown kinds return 0, the same value as a refused call made before login.
			if (dicMaxOrderQty.ContainsKey(index_kind))
                return dicMaxOrderQty[index_kind];
			else
				return 0;
		}
        /// <remarks/>
        private void iniMaxOrderQty()
        {
            try
            {
                // Clears and reloads the shared limits from MaxOrderQty in API_FOLDER. Reading
                // stops at the first empty line or end of file, and keys without a digit 1 to 8
                // are skipped. A repeated key or a bad number throws, which stops the load but
                // keeps the entries read so far.
                dicMaxOrderQty.Clear();
                Function.FileALLReader fr = new Function.FileALLReader(API_FOLDER, "MaxOrderQty");

                while (true)
                {
                    String s = fr.readln();
                    if (s == "" || s == null)
                    {
                        break;
                    }
                    if (s.Split(':')[0].IndexOfAny("12345678".ToArray()) > -1)
                    {
                        dicMaxOrderQty.Add(s.Split(':')[0], int.Parse(s.Split(':')[1]));
                    }
                }
                fr.Close();
            }
            catch (Exception ex)
            {
                errorMessage("iniMaxOrderQty():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
            }
        }

        /// <remarks/>
        public void PFCUploadLog(String Date)
        {
			if (!checkloginStatusFlag()) return;

			Date = Date == null ? "" : Date;

			_APIActionLog.WriteEntryData("PFCUploadLog- Date:" + Date);

            // Uploads logs under LOG_FOLDER for the logged-in user and the given date through the
            // shared proxy and the session error log.
            LogInfo lginfo = new LogInfo(_WSDataSet, _errorWriterLOG, LOG_FOLDER, userInfo.UserId , Date);
            lginfo.Upload();
        }

        /// <remarks/>
        public void PFCUploadLog(String webService, String userid, String Date)
        {

			// Works without a login: it replaces the shared proxy with one for the given host, and
			// when no session is active it opens a temporary error log in CURLOG_FOLDER and closes
			// it after the upload.
			webService = webService == null ? "" : webService;
			userid = userid == null ? "" : userid;
			Date = Date == null ? "" : Date;

			if (_APIActionLog != null) _APIActionLog.WriteEntryData(string.Format("PFCUploadLog- webService:'{0}',userid:'{1}',Date:'{2}'", webService, userid, Date));

			_WSDataSet = new global::RENVORIO.SOLNOBEXTrans.TradeLogic();
            _WSDataSet.Url = "http://" + webService + "/WS_VIP400Trade/TradeLogic.asmx";
            _WSDataSet.Discover();
            if (!loginStatusFlag) _errorWriterLOG = new WriterLOG("error", CURLOG_FOLDER, true, true, false);

            LogInfo lginfo = new LogInfo(_WSDataSet, _errorWriterLOG, LOG_FOLDER, userid, Date);
            lginfo.Upload();

            if (!loginStatusFlag) _errorWriterLOG.Close();
        }

        /// <remarks/>
        public FutureData[] PFCGetFutureData(String class_name)
        {
			if (!checkloginStatusFlag()) return new FutureData[0];

			_APIActionLog.WriteEntryData("PFCGetFutureData- class_name:" + class_name);

			DataRow[] rows = null;
			FutureData[] datas = null;
            // An empty class name returns every row; any other value must equal Class_Name
            // exactly. Each result is a new object filled with the row values as strings.
            if (class_name == "")
            {
                rows = new DataRow[_FutureData.Rows.Count];
                _FutureData.Rows.CopyTo(rows, 0);
            }
            else
                rows = _FutureData.Select("Class_Name='" + class_name + "'");
            datas = new FutureData[rows.Length];
            int i = 0;
            foreach (DataRow dataRow in rows)
            {
                FutureData tmp = new FutureData();
                datas[i] = tmp;
                tmp.Class = dataRow["Class_Name"].ToString();
                tmp.COMMODITYID = dataRow["Commodity_Id"].ToString();
                tmp.desc = dataRow["Class_Description"].ToString();
                tmp.month = dataRow["Settlement_month"].ToString();
                tmp.MaxPrice = dataRow["Max_Price"].ToString();
                tmp.MinPrice = dataRow["Min_Price"].ToString();
                tmp.Premium = dataRow["premium"].ToString();
                i++;
            }
            return datas;
        }

        /// <remarks/>
        public OptionData[] PFCGetOptionData(String class_name)
        {
			if (!checkloginStatusFlag()) return new OptionData[0];

			_APIActionLog.WriteEntryData("PFCGetOptionData- class_name:" + class_name);

			DataRow[] rows = null;
            OptionData[] datas = null;
            // Same selection as the future lookup, on the option table, with call/put and strike
            // price added to each result.
            if (class_name == "")
            {
                rows = new DataRow[_OptionData.Rows.Count];
                _OptionData.Rows.CopyTo(rows, 0);
            }
            else
                rows = _OptionData.Select("Class_Name='" + class_name + "'");
            datas = new OptionData[rows.Length];
            int i = 0;
            foreach (DataRow dataRow in rows)
            {
                OptionData tmp = new OptionData();
                datas[i] = tmp;
                tmp.Class = dataRow["Class_Name"].ToString();
                tmp.COMMODITYID = dataRow["Commodity_Id"].ToString();
                tmp.desc = dataRow["Class_Description"].ToString();
                tmp.month = dataRow["Settlement_month"].ToString();
                tmp.cp = dataRow["CP"].ToString();
                tmp.stikeprice = dataRow["Strike_Price"].ToString();
                tmp.MaxPrice = dataRow["Max_Price"].ToString();
                tmp.MinPrice = dataRow["Min_Price"].ToString();
                tmp.Premium = dataRow["premium"].ToString();
                i++;
            }
            return datas;
        }

		/// <remarks/>
		public SYMBOLDATA[] PFCGetForeignSymbolData(String EXCHANGE,String TYPE)
		{
			// Foreign data needs a login, an external account and at least one of foreign quote or
			// foreign trade authority; otherwise an empty array is returned.
			if (!(checkloginStatusFlag() && userInfo.External) || (!userInfo.AuthFQuote && !userInfo.AuthFTrade)) return new SYMBOLDATA[0];

			_APIActionLog.WriteEntryData(string.Format("PFCGetForeignSymbolData- EXCHANGE:'{0}',TYPE:'{1}' ", EXCHANGE, TYPE));

			// Both filters are prefix LIKE matches, so an empty argument matches everything; e.g.
			// EXCHANGE "CB" with TYPE "" returns all symbols whose exchange starts with CB.
			DataRow[] rows = _ForignSymbol.Select(String.Format("EXCHANGE like '{0}%' and TYPE like '{1}%' ", EXCHANGE, TYPE));
			SYMBOLDATA[] datas = new SYMBOLDATA[rows.Length];
			int i = 0;
			foreach (DataRow dataRow in rows)
			{
				SYMBOLDATA tmp = new SYMBOLDATA();
				datas[i] = tmp;
				tmp.EXCHANGE = dataRow["EXCHANGE"].ToString();
				tmp.SYMBOL = dataRow["SYMBOL"].ToString();
				tmp.TYPE = dataRow["TYPE"].ToString();
				tmp.NAME = dataRow["NAME"].ToString();
				tmp.SHORTNAME = dataRow["SHORTNAME"].ToString();
				tmp.COUNTRY = dataRow["COUNTRY"].ToString();
				tmp.CURRENCY = dataRow["CURRENCY"].ToString();
				i++;
			}
			return datas;
		}

		/// <remarks/>
		public EXCHANGEDATA[] PFCGetForeignEXCHANGEData()
		{
			if (!(checkloginStatusFlag() && userInfo.External) || (!userInfo.AuthFQuote && !userInfo.AuthFTrade)) return new EXCHANGEDATA[0];

			_APIActionLog.WriteEntryData(string.Format("PFCGetForeignEXCHANGEData" ));

			// Returns every exchange row; there is no filter on this table.
			EXCHANGEDATA[] datas = new EXCHANGEDATA[_ForignExchange.Rows.Count];
			int i = 0;
			foreach (DataRow dataRow in _ForignExchange.Rows)
			{
				EXCHANGEDATA tmp = new EXCHANGEDATA();
				datas[i] = tmp;
				tmp.EXCHANGE = dataRow["EXCHANGE"].ToString();
				tmp.NAME = dataRow["NAME"].ToString();
				tmp.COUNTRY = dataRow["COUNTRY"].ToString();
				tmp.CURRENCY = dataRow["CURRENCY"].ToString();
				i++;
			}
			return datas;
		}

		/// <remarks/>
		public CONTRACTDATA[] PFCGetForeignContractData(String EXCHANGE, String TYPE, String SYMBOL)
		{
			if (!(checkloginStatusFlag() && userInfo.External) || (!userInfo.AuthFQuote && !userInfo.AuthFTrade)) return new CONTRACTDATA[0];

			_APIActionLog.WriteEntryData(string.Format("PFCGetForeignContractData"));

			// Three prefix filters on exchange, type and symbol; empty strings match every row.
			DataRow[] rows = _ForignContract.Select(String.Format("EXCHANGE like '{0}%' and TYPE like '{1}%'and SYMBOL like '{2}%' ", EXCHANGE, TYPE, SYMBOL));
			CONTRACTDATA[] datas = new CONTRACTDATA[rows.Length];
			int i = 0;
			foreach (DataRow dataRow in rows)
			{
				CONTRACTDATA tmp = new CONTRACTDATA();
				datas[i] = tmp;
				tmp.EXCHANGE = dataRow["EXCHANGE"].ToString();
				tmp.SYMBOL = dataRow["SYMBOL"].ToString();
				tmp.TYPE = dataRow["TYPE"].ToString();
				tmp.NAME = dataRow["NAME"].ToString();
				tmp.SHORTNAME = dataRow["SHORTNAME"].ToString();
				tmp.MONTHYEAR = dataRow["MONTHYEAR"].ToString();
				tmp.STRIKEPRICE = dataRow["STRIKEPRICE"].ToString();
				tmp.CP = dataRow["CP"].ToString();
				tmp.COUNTRY = dataRow["COUNTRY"].ToString();
				tmp.CURRENCY = dataRow["CURRENCY"].ToString();
				i++;
			}
			return datas;
		}

		#region Log
		private void iniLog()
		{
			try
			{
				// Opens the error, MIT and action logs in the session folder; Start calls this
				// after InitializeAll, so errors from loading the tables reach only the
				// PFCErrorData event and any earlier writer.
				_errorWriterLOG = new WriterLOG("error", CURLOG_FOLDER, true, true, false);
				objWriterMIT = new WriterLOG("MIT", CURLOG_FOLDER, true, true, false);
				_APIActionLog = new WriterLOG("APILOG", CURLOG_FOLDER, true, true, false);
			}
			catch (Exception ex)
			{
				errorMessage("iniLog():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
			}
		}

		private void Start()
		{
			try
			{
				if (bolLoginStatusFlag)
				{
					// Order matters: the tables must exist before _ErrorMapping is handed to
					// DTradeLib, and the logs must be open before the clients start so their
					// errors are written.
					InitializeAll();
					iniMaxOrderQty();
					iniLog();

					// A non-blank ORDSRC set by the caller overrides the order source from the
					// server profile.
					if (ORDSRC.Trim() != "") userInfo.APIODRSRC = ORDSRC;

					// Removed first, so a later login on this object keeps one handler each.
					FAccountLib.OnError -= FAccountLib_OnError;
					DAccountLib.OnError -= DAccountLib_OnError;
					FTradeLib.OnError -= FTrade_onError;
					FQuoteLib.OnError -= FQuote_OnError;
					DQuoteLib.OnError -= Quote_OnError;
					DTradeLib.OnError -= Trade_OnError;
					DTradeLib.OnTime -= Trade_OnTime;
					SQuoteLib.OnError -= SQuoteLib_OnError;
					FAccountLib.OnError += new FAccount.ErrorEventHandler(FAccountLib_OnError);
					DAccountLib.OnError += new DAccount.ErrorEventHandler(DAccountLib_OnError);
					FTradeLib.OnError += new FTrade.ErrorEventHandler(FTrade_onError);
					FQuoteLib.OnError += new FQuote.ErrorEventHandler(FQuote_OnError);
					DQuoteLib.OnError += new DQuote.ErrorEventHandler(Quote_OnError);
					DTradeLib.OnError += new DTrade.ErrorEventHandler(Trade_OnError);
					DTradeLib.OnTime += new DTrade.TimeEventHandler(Trade_OnTime);
					SQuoteLib.OnError += new SQuote.ErrorEventHandler(SQuoteLib_OnError);

					// Every client writes its own logs into the same session folder.
					FTradeLib.LogPath = CURLOG_FOLDER;
					FQuoteLib.LogPath = CURLOG_FOLDER;
					FAccountLib.LogPath = CURLOG_FOLDER;
					DQuoteLib.LogPath = CURLOG_FOLDER;
					SQuoteLib.LogPath = CURLOG_FOLDER;
					DTradeLib.LogPath = CURLOG_FOLDER;
					DAccountLib.LogPath = CURLOG_FOLDER;
					NoticeLib.LogPath = CURLOG_FOLDER;

					// All clients share the same userInfo instance; stop replaces it, so Start
					// must run again for the clients to see the new session.
					FTradeLib.userInfo = userInfo;
					FQuoteLib.userInfo = userInfo;
					FAccountLib.userInfo = userInfo;
					DQuoteLib.userInfo = userInfo;
					DTradeLib.userInfo = userInfo;
					DAccountLib.userInfo = userInfo;
					DTradeLib._ErrorMapping = _ErrorMapping;

					try
					{
						// The message bus configuration is JSON deserialised into
						// MessagebusConfig; a failure is reported, but NoticeLib is still started.
						string busConfig = _WSDataSet.WS_MessageBusConfig();
						NoticeLib.messagebusConfig = JsonConvert.DeserializeObject<MessagebusConfig>(busConfig);
					}
					catch (Exception ex)
					{
						errorMessage("start():取得訊息平台組態錯誤:" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
					}

					NoticeLib.userInfo = userInfo;
					NoticeLib.Start();

					// Clients start only for the granted authorities; domestic trade and account
					// start together, and foreign clients need the external flag as well.
					if (userInfo.AuthDQuote)
					{
						DQuoteLib.Start();
					}

					if (userInfo.AuthDTrade)
					{
						DTradeLib.Start();
						DAccountLib.Start();
					}

					if (userInfo.External)
					{
						if (userInfo.AuthFQuote)
						{
							FQuoteLib.Start();
						}

						if (userInfo.AuthFTrade)
						{
							FTradeLib.Start();
							FAccountLib.Start();
						}

						try
						{
							// The foreign zip is requested for the company and the first customer
							// id; its tables 0, 1 and 2 become exchange, symbol and contract. With
							// no customers, or a failed download, the error is reported and the
							// previous foreign tables stay.
							byte[] zip = _WSDataSet.WS_GetForeignSerialZipINIByAPI(userInfo.Company, userInfo.OrderSettingData.Keys.ToArray()[0]);
							DataSet ds = Function.SerialUnZip(zip);
							_ForignExchange = ds.Tables[0];
							_ForignSymbol = ds.Tables[1];
							_ForignContract = ds.Tables[2];

							FQuoteLib._contractData.Clear();
							foreach (DataRow dataRow in _ForignContract.Rows)
							{
								FQuote.Contract contract = new FQuote.Contract();
								contract.EXCHANGE = dataRow["EXCHANGE"].ToString();
								contract.SYMBOL = dataRow["SYMBOL"].ToString();
								contract.YM = dataRow["MONTHYEAR"].ToString();
								contract.STRIKEPRICE = dataRow["STRIKEPRICE"].ToString();

								// A blank CP marks a future and forces the strike to "0"; "C" and
								// "P" map to call and put, and any other value leaves CP at its
								// default.
								String cp = dataRow["CP"].ToString().Trim().ToUpper();
								if (cp == "")
								{
									contract.STRIKEPRICE = "0";
									contract.CP = FQuote.CPEnum.Future;
								}
								else if (cp == "C")
									contract.CP = FQuote.CPEnum.Call;
								else if (cp == "P")
									contract.CP = FQuote.CPEnum.Put;

								FQuoteLib._contractData.Add(contract);
							}
						}
						catch (Exception ex)
						{
							errorMessage("start():取得外期商品錯誤:" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
						}
					}

					if (userInfo.Stock)
					{
						SQuoteLib.Start();
					}

					// Open orders are loaded after the trade clients have started, since they are
					// added to those clients' reply caches.
					getOrderData();

					mobj_AutoOrderManager = new AutoOrderManager(CURLOG_FOLDER);
				}
			}
			catch (Exception ex)
			{
				errorMessage("start():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
			}
		}

		/// <summary>
		/// Every client's error event is routed through errorMessage, so it reaches both
		/// PFCErrorData and the session error log.
		/// </summary>
		private void SQuoteLib_OnError(string msg)
		{
			errorMessage(msg);
		}

		/// <summary>
		/// Subscribed in Start; time ticks from DTradeLib are received and ignored.
		/// </summary>
		private void Trade_OnTime(DateTime time)
		{
		}

		private void FAccountLib_OnError(string msg)
		{
			errorMessage(msg);
		}

		private void DAccountLib_OnError(string msg)
		{
			errorMessage(msg);
		}

		private void Trade_OnError(string msg)
		{
			errorMessage(msg);
		}

		private void Quote_OnError(string msg)
		{
			errorMessage(msg);
		}

		private void FQuote_OnError(string msg)
		{
			errorMessage(msg);
		}

		private void FTrade_onError(string msg)
		{
			errorMessage(msg);
		}

		private void stop()
		{
			try
			{
				// The flag is cleared and userInfo replaced before the clients stop, so calls made
				// during teardown fail the login check.
				bolLoginStatusFlag = false;
				userInfo = new UserInfo();

				DTradeLib.Stop();
				DQuoteLib.Stop();
				FTradeLib.Stop();
				FQuoteLib.Stop();
				DAccountLib.Stop();
				FAccountLib.Stop();
				SQuoteLib.Stop();
				NoticeLib.Stop();

				closeLog();
			}
			catch (Exception ex)
			{
				errorMessage("stop():" + ex.Message + "/" + ex.Source + "/" + ex.StackTrace);
			}
		}
		/// <summary>
		/// The writers are closed but the fields keep their references; a new session opens new
		/// writers in iniLog.
		/// </summary>
		private void closeLog()
		{
			if (_errorWriterLOG != null) _errorWriterLOG.Close();
			if (objWriterMIT != null) objWriterMIT.Close();
            if (_InfoLOG != null) _InfoLOG.Close();
			if (_APIActionLog != null) _APIActionLog.Close();
		}
        #endregion Log

        private WriterLOG _errorWriterLOG;
        private WriterLOG objWriterMIT;
        private WriterLOG _InfoLOG;

		internal static WriterLOG _APIActionLog;

        /// <summary>
        /// Runs synchronously in getINIData during login and on a thread from PFCDoINIData; each
        /// row raises its event only when a handler is attached, futures first, then options.
        /// </summary>
        private void INIDATA()
        {
            _findINIdata = true;
            foreach (DataRow dataRow in _FutureData.Rows)
            {
                if (PFCFutures != null)
                {
                    PFCFutures(dataRow["Class_Name"].ToString(), dataRow["Commodity_Id"].ToString(), dataRow["Class_Description"].ToString(), dataRow["Settlement_month"].ToString(), dataRow["Max_Price"].ToString(), dataRow["Min_Price"].ToString());
                }
            }
            foreach (DataRow dataRow in _OptionData.Rows)
            {
                if (PFCOptions != null)
                {
                    PFCOptions(dataRow["Class_Name"].ToString(), dataRow["Commodity_Id"].ToString(), dataRow["Class_Description"].ToString(), dataRow["Settlement_month"].ToString(), dataRow["CP"].ToString(), dataRow["Strike_Price"].ToString(), dataRow["Max_Price"].ToString(), dataRow["Min_Price"].ToString());
                }
            }  
            _findINIdata = false;
        }
        #region Schema

        

        /// <summary>
        /// One customer account from tblUserOrderSet, stored in userInfo.OrderSettingData under
        /// CustomerId; the login code here leaves subact empty.
        /// </summary>
        internal class CustomerRow
        {
            public string CustomerId = "";
            public string CustomerDesc = "";
            public string DefualtOffSetFlag = "";
            public string IBNO = "";
            public string FutureId = "";
            public string Company = "";
            public string CustomerName = "";
            public string signId = "";
            public string subact = "";
            public string OrderFlag = "";
        }

        /// <remarks/>
        public class FutureData
        {
            /// <summary>
            /// Plain value holder returned by PFCGetFutureData; every field starts as an empty
            /// string.
            /// </summary>
            private string _Class = "";
            private string _COMMODITYID = "";
            private string _desc = "";
            private string _month = "";
            private string _MaxPrice = "";
            private string _MinPrice = "";
            private string _Premium = "";

            /// <remarks/>
            public string Class { get { return _Class; } set { _Class = value; } }
            /// <remarks/>
            public string COMMODITYID { get { return _COMMODITYID; } set { _COMMODITYID = value; } }
            /// <remarks/>
            public string desc { get { return _desc; } set { _desc = value; } }
            /// <remarks/>
            public string month { get { return _month; } set { _month = value; } }
            /// <remarks/>
            public string MaxPrice { get { return _MaxPrice; } set { _MaxPrice = value; } }
            /// <remarks/>
            public string MinPrice { get { return _MinPrice; } set { _MinPrice = value; } }
            /// <remarks/>
            public string Premium { get { return _Premium; } set { _Premium = value; } }
        }

        /// <remarks/>
        public class OptionData
        {
            /// <summary>
            /// Value holder returned by PFCGetOptionData; the strike property keeps the stikeprice
            /// spelling used by callers.
            /// </summary>
            private string _Class = "";
            private string _COMMODITYID = "";
            private string _desc = "";
            private string _month = "";
            private string _cp = "";
            private string _stikeprice = "";
            private string _MaxPrice = "";
            private string _MinPrice = "";
            private string _Premium = "";

            /// <remarks/>
            public string Class { get { return _Class; } set { _Class = value; } }
            /// <remarks/>
            public string COMMODITYID { get { return _COMMODITYID; } set { _COMMODITYID = value; } }
            /// <remarks/>
            public string desc { get { return _desc; } set { _desc = value; } }
            /// <remarks/>
            public string month { get { return _month; } set { _month = value; } }
            /// <remarks/>
            public string cp { get { return _cp; } set { _cp = value; } }
            /// <remarks/>
            public string stikeprice { get { return _stikeprice; } set { _stikeprice = value; } }
            /// <remarks/>
            public string MaxPrice { get { return _MaxPrice; } set { _MaxPrice = value; } }
            /// <remarks/>
            public string MinPrice { get { return _MinPrice; } set { _MinPrice = value; } }
            /// <remarks/>
            public string Premium { get { return _Premium; } set { _Premium = value; } }
        }

        /// <remarks/>
        public class SYMBOLDATA
        {
            /// <summary>
            /// Value holder for one foreign symbol row, filled by PFCGetForeignSymbolData.
            /// </summary>
            private string _EXCHANGE = "";
            private string _SYMBOL = "";
            private string _TYPE = "";
            private string _NAME = "";
            private string _SHORTNAME = "";
            private string _COUNTRY = "";
            private string _CURRENCY = "";

            /// <remarks/>
            public string EXCHANGE { get { return _EXCHANGE; } set { _EXCHANGE = value; } }
            /// <remarks/>
            public string SYMBOL { get { return _SYMBOL; } set { _SYMBOL = value; } }
            /// <remarks/>
            public string TYPE { get { return _TYPE; } set { _TYPE = value; } }
            /// <remarks/>
            public string NAME { get { return _NAME; } set { _NAME = value; } }
            /// <remarks/>
            public string SHORTNAME { get { return _SHORTNAME; } set { _SHORTNAME = value; } }
            /// <remarks/>
            public string COUNTRY { get { return _COUNTRY; } set { _COUNTRY = value; } }
            /// <remarks/>
            public string CURRENCY { get { return _CURRENCY; } set { _CURRENCY = value; } }
        }

        /// <remarks/>
        public class CONTRACTDATA
        {
            /// <summary>
            /// Value holder for one foreign contract row, filled by PFCGetForeignContractData.
            /// </summary>
            private string _EXCHANGE = "";
            private string _SYMBOL = "";
            private string _TYPE = "";
            private string _NAME = "";
            private string _SHORTNAME = "";
            private string _MONTHYEAR = "";
            private string _STRIKEPRICE = "";
            private string _CP = "";
            private string _COUNTRY = "";
            private string _CURRENCY = "";

            /// <remarks/>
            public string EXCHANGE { get { return _EXCHANGE; } set { _EXCHANGE = value; } }
            /// <remarks/>
            public string SYMBOL { get { return _SYMBOL; } set { _SYMBOL = value; } }
            /// <remarks/>
            public string TYPE { get { return _TYPE; } set { _TYPE = value; } }
            /// <remarks/>
            public string NAME { get { return _NAME; } set { _NAME = value; } }
            /// <remarks/>
            public string SHORTNAME { get { return _SHORTNAME; } set { _SHORTNAME = value; } }
            /// <remarks/>
            public string MONTHYEAR { get { return _MONTHYEAR; } set { _MONTHYEAR = value; } }
            /// <remarks/>
            public string STRIKEPRICE { get { return _STRIKEPRICE; } set { _STRIKEPRICE = value; } }
            /// <remarks/>
            public string CP { get { return _CP; } set { _CP = value; } }
            /// <remarks/>
            public string COUNTRY { get { return _COUNTRY; } set { _COUNTRY = value; } }
            /// <remarks/>
            public string CURRENCY { get { return _CURRENCY; } set { _CURRENCY = value; } }
        }

        /// <remarks/>
        public class EXCHANGEDATA
        {
            /// <summary>
            /// Value holder for one foreign exchange row, filled by PFCGetForeignEXCHANGEData.
            /// </summary>
            private string _EXCHANGE = "";
            private string _NAME = "";
            private string _CURRENCY = "";
            private string _COUNTRY = "";

            /// <remarks/>
            public string EXCHANGE { get { return _EXCHANGE; } set { _EXCHANGE = value; } }
            /// <remarks/>
            public string NAME { get { return _NAME; } set { _NAME = value; } }
            /// <remarks/>
            public string CURRENCY { get { return _CURRENCY; } set { _CURRENCY = value; } }
            /// <remarks/>
            public string COUNTRY { get { return _COUNTRY; } set { _COUNTRY = value; } }
        }
        #endregion Schema


        /// <summary>
        /// Reads the connection settings chosen for this user and login host into the clients'
        /// primary addresses, then fills each client's fallback IP list from the full connection
        /// list for the authorities the user holds.
        /// </summary>
        private void displayConnection()
        {
            DataSet ds = new DataSet();

			string[] retvalue = _WSDataSet.WS_getConnectionListByLogin(userInfo.VIPUserId, loginIp);

			StringReader xmlStrread = new StringReader(retvalue[0]);
			StringReader schemaread = new StringReader(retvalue[1]);
			ds.ReadXml(xmlStrread);
			ds.ReadXmlSchema(schemaread);

			// Only the first row is used; domestic values are trimmed and foreign ones are taken
			// as stored.
			if (ds.Tables[0].Rows.Count > 0)
			{

				DQuoteLib.ServerIP = ds.Tables[0].Rows[0]["MarketInfoServerIp"].ToString().Trim();
				DQuoteLib.Port = ds.Tables[0].Rows[0]["MarketInfoServerPort"].ToString().Trim();
				DTradeLib.ServerIP = ds.Tables[0].Rows[0]["TradeServerIp"].ToString().Trim();
				DTradeLib.Port = ds.Tables[0].Rows[0]["TradeServerPort"].ToString().Trim();
				DAccountLib.ServerIP = ds.Tables[0].Rows[0]["MobServerIP"].ToString().Trim();
				DAccountLib.WebPort = ds.Tables[0].Rows[0]["AccountWebPort"].ToString().Trim();
				DAccountLib.WebProtocal = ds.Tables[0].Rows[0]["AccountWebProtocol"].ToString().Trim();


				FTradeLib.ServerIP = ds.Tables[0].Rows[0]["ForeignTradeServerIp"].ToString();
				FTradeLib.Port = ds.Tables[0].Rows[0]["ForeignTradeServerPort"].ToString();
				FQuoteLib.ServerIP = ds.Tables[0].Rows[0]["ForeignMarketInfoServerIp"].ToString();
				FQuoteLib.Port = ds.Tables[0].Rows[0]["ForeignMarketInfoServerPort"].ToString();
				FAccountLib.ServerIP = ds.Tables[0].Rows[0]["ForeignAccountServerIp"].ToString();
				FAccountLib.Port = ds.Tables[0].Rows[0]["ForeignAccountServerPort"].ToString();
				SQuoteLib.ServerIP = ds.Tables[0].Rows[0]["StockMarketInfoServerIp"].ToString();
				SQuoteLib.Port = ds.Tables[0].Rows[0]["StockMarketInfoServerPort"].ToString();
			}

			DataSet ds1 = new DataSet();
			string[] retvalue1 = _WSDataSet.WS_getConnectionList(userInfo.VIPUserId, "");
            StringReader xmlStrread1 = new StringReader(retvalue1[0]);
            StringReader schemaread1 = new StringReader(retvalue1[1]);
            ds1.ReadXml(xmlStrread1);
            ds1.ReadXmlSchema(schemaread1);

            DataTable dt = ds1.Tables[0];

			if (userInfo.AuthDQuote)
			{
				// Rows are sorted by isdefault descending so the default server is added first;
				// keys are a prefix plus the seq column, e.g. seq 2 gives "Info2".
				foreach (DataRow dataRow in dt.Select("Type = 'M'", "isdefault desc"))
				{
					DQuoteLib.IPList.Add("Info" + dataRow["seq"].ToString().Trim(), new String[] { dataRow["ServerIp"].ToString().Trim(), dataRow["ServerPort"].ToString().Trim() });
				}


				// Stock quote servers (type B) are nested under domestic quote authority, so a
				// stock user without it gets no stock server list.
				if (userInfo.Stock)
				{
					foreach (DataRow dataRow in dt.Select("Type = 'B'", "isdefault desc"))
					{
						SQuoteLib.IPList.Add("Info" + dataRow["seq"].ToString().Trim(), new String[] { dataRow["ServerIp"].ToString().Trim(), dataRow["ServerPort"].ToString().Trim() });
					}
				}
			}

			if (userInfo.AuthDTrade)
			{
				foreach (DataRow dataRow in dt.Select("Type = 'T'", "isdefault desc"))
				{
					DTradeLib.IPList.Add("Trade" + dataRow["seq"].ToString().Trim(), new String[] { dataRow["ServerIp"].ToString().Trim(), dataRow["ServerPort"].ToString().Trim() });
				}
				foreach (DataRow dataRow in dt.Select("Type = 'Q'", "isdefault desc"))
				{
					// Account entries use DAccountLib.WebPort set from the login-specific row
					// above, not a port from this row.
					DAccountLib.IPList.Add("Account" + dataRow["seq"].ToString().Trim(), new String[] { dataRow["ServerIp"].ToString().Trim(), DAccountLib.WebPort });
				}
			}


			if (userInfo.AuthFQuote)
			{
				foreach (DataRow dataRow in dt.Select("Type = 'X'", "isdefault desc"))
				{
					FQuoteLib.IPList.Add("Info" + dataRow["seq"].ToString().Trim(), new String[] { dataRow["ServerIp"].ToString().Trim(), dataRow["ServerPort"].ToString().Trim() });
				}
			}

			if (userInfo.AuthFTrade)
			{
				foreach (DataRow dataRow in dt.Select("Type = 'Y'", "isdefault desc"))
				{
					FTradeLib.IPList.Add("Trade" + dataRow["seq"].ToString().Trim(), new String[] { dataRow["ServerIp"].ToString().Trim(), dataRow["ServerPort"].ToString().Trim() });
				}

				foreach (DataRow dataRow in dt.Select("Type = 'Z'", "isdefault desc"))
				{
					FAccountLib.IPList.Add("Account" + dataRow["seq"].ToString().Trim(), new String[] { dataRow["ServerIp"].ToString().Trim(), dataRow["ServerPort"].ToString().Trim() });
				}
			}
        }

        private void showLoginMessage(bool loginStatusFlag, string msg)
        {
            // The flag follows the outcome, so every early return in the login paths ends with the
            // flag cleared; a failure also closes the info log before the event is raised.
            bolLoginStatusFlag = loginStatusFlag;
			if (!loginStatusFlag)
			{
				_InfoLOG.Close();
			}
            if (PFCloginStatus != null)
			{
                PFCloginStatus(msg);
            }
        }

        private bool checkloginStatusFlag()
        {
            // Reports a not-logged-in error through errorMessage before returning false, so each
            // refused PFC call is visible to the caller.
            if (bolLoginStatusFlag)
            {
                return true;
            }
            else
            {
                errorMessage("尚未登入!");
                return false;
            }
        }

        internal void errorMessage(String msg)
        {
            // The event is raised first; the log write happens only once a session error writer
            // exists.
            if (PFCErrorData != null)
            {
                PFCErrorData(msg);
            }
			if (_errorWriterLOG != null) _errorWriterLOG.WriteEntryData(msg);
		}



        private void iniTable()
        {
            m_dtMITCondition = new DataTable();
            m_dtMITCondition.Columns.Add("ProductId");
            m_dtMITCondition.Columns.Add("Condition");
            m_dtMITCondition.Columns.Add("Price");

            m_dtWorkingOrder = new DataTable();
            m_dtWorkingOrder.Columns.Add("orderNo");
            m_dtWorkingOrder.Columns.Add("investorAcno");
            m_dtWorkingOrder.Columns.Add("productId");
            m_dtWorkingOrder.Columns.Add("BS");
            m_dtWorkingOrder.Columns.Add("NoMatchQty");
            m_dtWorkingOrder.Columns.Add("productKind");

            m_dtUnLiquidation = new DataTable();
            m_dtUnLiquidation.Columns.Add("investorAcno");
            m_dtUnLiquidation.Columns.Add("productId");
            m_dtUnLiquidation.Columns.Add("BS");
            m_dtUnLiquidation.Columns.Add("TotalOTQTY");
            m_dtUnLiquidation.Columns.Add("productKind");
        }

        #region 初始化
        /// <summary>
        /// Each failure is reported and swallowed, so Start continues with whichever tables loaded.
        /// </summary>
        private void InitializeAll()
        {
            try
            {
                iniTable();

                getCntsize();

                getINIData();
            }
            catch (Exception ex)
            {
                errorMessage("InitializeAll():" + ex.Message);
            }
        }


        #region ini Table
        private void getCntsize()
        {
            try
            {
                // mktcomno is the primary key, so a duplicate from the service throws and stops
                // the load, keeping the rows added before it.
                _Cntsize = new DataTable("Cntsize");
                _Cntsize.Columns.Add("mktcomno", typeof(String));
                _Cntsize.Columns.Add("comno", typeof(String));
                _Cntsize.Columns.Add("cntsize", typeof(int));
                DataColumn[] _Cntsize_PrimaryKeyColumn = new DataColumn[1];
                _Cntsize_PrimaryKeyColumn[0] = _Cntsize.Columns["mktcomno"];
                _Cntsize.PrimaryKey = _Cntsize_PrimaryKeyColumn;
               
                    string[] retvalue = _WSDataSet.WS_GetCntsizeAll();
                    DataSet temp = new DataSet();
                    StringReader xmlStrread = new StringReader(retvalue[0]);
                    StringReader schemaread = new StringReader(retvalue[1]);
                    temp.ReadXml(xmlStrread);
                    temp.ReadXmlSchema(schemaread);
                    if (temp != null)
                    {
                        foreach (DataRow dataRow in temp.Tables[0].Rows)
                        {
                            DataRow cntsizeRow = _Cntsize.NewRow();
                            cntsizeRow["mktcomno"] = dataRow["mktcomno"].ToString().Trim();
                            cntsizeRow["comno"] = dataRow["comno"].ToString().Trim();
                            // The value is parsed as decimal and stored in an int column, which
                            // the DataTable converts; e.g. "50" is stored as 50.
                            cntsizeRow["cntsize"] = decimal.Parse(dataRow["cntsize"].ToString().Trim());

                            _Cntsize.Rows.Add(cntsizeRow);                    
                        }
                    }
                    temp.Dispose();
                                
            }
            catch (Exception ex)
            {
                errorMessage("InitializeCntsize():" + ex.Message);
            }
        }

        private void getINIData()
        {
            try
            {
                // The internal zip yields the future, option and tblErrorMapping tables; the first
                // two are keyed on Commodity_Id.
                byte[] zip = _WSDataSet.WS_GetInternalSerialZipINIByAP();

                DataSet ds = Function.SerialUnZip(zip);

                _FutureData = ds.Tables["future"];
                DataColumn[] _future_PrimaryKeyColumn = new DataColumn[1];
                _future_PrimaryKeyColumn[0] = _FutureData.Columns["Commodity_Id"];
                _FutureData.PrimaryKey = _future_PrimaryKeyColumn;

                _OptionData = ds.Tables["option"];
                DataColumn[] _option_PrimaryKeyColumn = new DataColumn[1];
                _option_PrimaryKeyColumn[0] = _OptionData.Columns["Commodity_Id"];
                _OptionData.PrimaryKey = _option_PrimaryKeyColumn;

                _ErrorMapping = ds.Tables["tblErrorMapping"];

                // Called synchronously here, so subscribers receive every future and option row
                // while the login is still in progress.
                INIDATA();


                zip = _WSDataSet.WS_GetSerialZipFLOW_GROUP();

                ds = Function.SerialUnZip(zip);
                _FlowGroup = ds.Tables[0];
                _FlowGroupData = new Dictionary<string, string>();
            }
            catch (Exception ex)
            {
                errorMessage("InitializeINIData():" + ex.Message);
            }
        }

        private void getOrderData()
        {
            try
            {
                // The reply caches are cleared first so orders from an earlier session are not
                // carried over.
                if (userInfo.AuthDTrade)
                {
                    DTradeLib._ReplyIntegration.OrderReply.Clear();
                }

                if (userInfo.AuthFTrade)
                {
                    FTradeLib._FRI.OrderReply.Clear();
                }

                foreach (string key in userInfo.OrderSettingData.Keys)
                {
                    DataSet ds = new DataSet();
                    // Profiles marked "H" use the speedy variant of the working-order query; both
                    // are called with the same arguments for each customer id.
                    if (userInfo.AS400 == "H")
                    {
                        ds = _WSDataSet.WS_getOrderReplyByStatusNewForSpeedy(key, "OK", "", "", "N", "");
                    }
                    else
                    {
                        ds = _WSDataSet.WS_getOrderReplyByStatusNew(key, "OK", "", "", "N", "");
                    }

                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        if (userInfo.AuthDTrade)
                        {
                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                // Only orders with unmatched quantity left are added; the cast
                                // requires the service to return NoMatchQty as an int.
                                if ((int)row["NoMatchQty"] > 0)
                                {
                                    DTradeLib._ReplyIntegration.AddRow(row, userInfo.Company);
                                }
                            }
                        }
                    }

                    if (userInfo.External)
                    {
                        if (userInfo.AuthFTrade)
                        {
                            ds = Function.SerialUnZip(_WSDataSet.WS_getForeignWorkingReplyByAPI(key));

                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in ds.Tables[0].Rows)
                                {
                                    if ((int)row["NoMatchQty"] > 0)
                                    {
                                        FTradeLib._FRI.AddRow("",row);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage("InitializeOrderData():" + ex.Message);
            }
        }

        #endregion ini Table

        #endregion 初始化

        /// <summary>
        /// Signs a fixed login text with the local certificate and sends it to the service for
        /// checking; any failure shows a login message and returns false.
        /// </summary>
        private bool verifySignComponent()
        {
            try
            {
                IntPtr signedData = IntPtr.Zero;
                // The first address of this host is used both in the request id, which gets a
                // millisecond time stamp appended, and in the signed text.
                IPAddress localIp = new IPAddress(Dns.GetHostByName(Dns.GetHostName()).AddressList[0].Address);
                String requestId = localIp.ToString() + DateTime.Now.ToString("HHmmssfff");
                String[] param = new String[] { "PK7", "N", "API", localIp.ToString(), userInfo.UserId + "APILoginTrySign", "" };
                // The six parameters are joined with spaces; the last one is empty, so the text
                // ends with a space, e.g. "PK7 N API <ip> <user>APILoginTrySign ".
                String plainText = String.Join(" ", param);

                int ret = CA.CGCAPI_SignEx(plainText, uint.Parse(plainText.Length.ToString()), "OU=PSCNET\nCN=TW" + userInfo.signid.Trim() + "1", "", "", "", 2, 65538, 128, ref signedData);
                // A non-zero return is turned into readable text by Function.getSignErrorMsg and
                // shown as the login failure.
                if (ret != 0)
                {
                    showLoginMessage(false, "登入簽驗檢查:憑證有誤!請檢查憑證! " + Function.getSignErrorMsg(ret));
                    return false;
                }

                // The signature is copied into a managed string before the native buffer is freed.
                String signature = Marshal.PtrToStringAnsi(signedData);
                CA.CGCAPIMemFree(signedData);

                // Slots 4 and 5 are reused to carry the escaped signed text and signature, so the
                // service receives both alongside the other fields.
                param[4] = Uri.EscapeDataString(plainText);
                param[5] = Uri.EscapeDataString(signature);

                // The reply is zipped JSON; anything other than RETURNCODE "0" under ROOT/HEAD
                // shows the BODY text as the failure.
                byte[] zip = _WSDataSet.GetPFCFWS(requestId, "V01", "R", param);
                String json = Function.UnZipString(zip);
                JObject result = JObject.Parse(json);

                if (result == null || result["ROOT"]["HEAD"]["RETURNCODE"] == null || result["ROOT"]["HEAD"]["RETURNCODE"].ToString().Trim() != "0")
                {
                    String body = result["ROOT"]["BODY"].ToString();
                    showLoginMessage(false, "登入簽驗檢查:憑證有誤!請檢查憑證! " + body);
                    return false;
                }
            }
            catch (Exception ex)
            {
                showLoginMessage(false, "登入簽驗檢查:" + ex.Message);
                return false;
            }
            return true;
        }


        /// <remarks/>
        public void MITAddCondition(String ProductId, String Condition, String Price)
        {
            try
            {
				if (loginStatusFlag)
				{
					// Ignored silently before login or when any field is blank or the condition is
					// not ">" or "<"; values are trimmed before storing.
					if (ProductId.Trim() == "" || (Condition.Trim() != ">" && Condition.Trim() != "<") || Price.Trim() == "") return;

					ProductId = ProductId.Trim(); Condition = Condition.Trim(); Price = Price.Trim();

					// Duplicates are found by exact string match, so a price of "10" and one of
					// "10.0" are stored as two conditions.
					DataRow[] dr = m_dtMITCondition.Select(" ProductId = '" + ProductId + "' and Condition = '" + Condition + "' and Price = '" + Price + "' ");
					if (dr.Length == 0)
					{
                        // The product is registered for quotes only when a new condition is added.
                        DQuoteLib.RegItem(ProductId);
                        DataRow newDataRow = m_dtMITCondition.NewRow();
						newDataRow["ProductId"] = ProductId;
						newDataRow["Condition"] = Condition;
						newDataRow["Price"] = Price;
						m_dtMITCondition.Rows.Add(newDataRow);
						objWriterMIT.WriteEntryData(System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + ", ADD, " + ProductId + ", " + Condition + ", " + Price);
					}
				}
				
			}
            catch (Exception ex)
            {
                // Errors here go only to the error log, not to PFCErrorData.
                _errorWriterLOG.WriteEntryData(ex.ToString());
            }
        }


        /// <remarks/>
        public void MITDelCondition(String ProductId, String Condition, String Price)
        {
            try
            {
				if (loginStatusFlag)
				{
					if (ProductId.Trim() == "" || (Condition.Trim() != ">" && Condition.Trim() != "<") || Price.Trim() == "") return;

					ProductId = ProductId.Trim(); Condition = Condition.Trim(); Price = Price.Trim();

					// Removes at most the first exact match and logs the deletion in the MIT log.
					DataRow[] dr = m_dtMITCondition.Select(" ProductId = '" + ProductId + "' and Condition = '" + Condition + "' and Price = '" + Price + "' ");
					if (dr.Length > 0)
					{
						m_dtMITCondition.Rows.Remove(dr[0]);
						objWriterMIT.WriteEntryData(System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + ", DEL, " + ProductId + ", " + Condition + ", " + Price);
					}
				}
			}
            catch (Exception ex)
            {
                _errorWriterLOG.WriteEntryData(ex.ToString());
            }
        }

        /// <remarks/>
        public void GetMITCondition()
        {
            try
            {
                if (MITCondition != null)
                {
                    // Raises one event per stored row with the total and a 1-based index; e.g.
                    // three rows give (3,1), (3,2) and (3,3). Nothing happens when no handler is
                    // attached.
                    for (int i = 1; i <= m_dtMITCondition.Rows.Count; i++)
                    {
                        String ProductId = m_dtMITCondition.Rows[i - 1]["ProductId"].ToString();
                        String Condition = m_dtMITCondition.Rows[i - 1]["Condition"].ToString();
                        String Price = m_dtMITCondition.Rows[i - 1]["Price"].ToString();
                        MITCondition(m_dtMITCondition.Rows.Count.ToString(), i.ToString(), ProductId, Condition, Price);
                    }
                }
            }
            catch (Exception ex)
            {
                _errorWriterLOG.WriteEntryData(ex.ToString());
            }
        }

        protected internal void PSGAPI_solnobexAPI_PFCMarketDataMatch(String COMMODITYID, String strInfoTime, String MatchTime, String MatchPrice, String MatchBuyCnt, String MatchSellCnt, String MatchQuantity, String MatchTotalQty,ref String[] MatchPriceData, ref String[] MatchQtyData)
        {
            try
            {
                // For each traded price, every stored condition on the product is checked: ">"
                // fires at price at or above the target, "<" at or below it, and a fired condition
                // is removed so it fires once. E.g. ">" at 100 with prices 99 and 101 fires on
                // 101. With no MIT handler nothing fires and nothing is removed.
                double PFCMatchPrice = 0; double MITPrice = 0;
                for (int i = 0; i < MatchPriceData.Length; i++)
                {
                    PFCMatchPrice = System.Convert.ToDouble(MatchPriceData[i].ToString());
                    // The select is repeated for each price so conditions removed by an earlier
                    // price are not matched again; the inner loop walks backwards over the
                    // selected rows.
                    DataRow[] dr = m_dtMITCondition.Select(" ProductId = '" + COMMODITYID + "' ");
                    if (dr.Length > 0)
                    {
                        for (int j = dr.Length - 1; j >= 0; j--)
                        {
                            MITPrice = System.Convert.ToDouble(dr[j]["Price"].ToString());
                            if (dr[j]["Condition"].ToString() == ">")
                            {
                                if (PFCMatchPrice >= MITPrice)
                                    if (MIT != null)
                                    {
                                        MIT(dr[j]["ProductId"].ToString(), dr[j]["Condition"].ToString(), dr[j]["Price"].ToString());
                                        objWriterMIT.WriteEntryData(System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + ", MIT, " + dr[j]["ProductId"].ToString() + ", " + dr[j]["Condition"].ToString() + ", " + dr[j]["Price"].ToString());
                                        m_dtMITCondition.Rows.Remove(dr[j]);
                                    }
                            }
                            else if (dr[j]["Condition"].ToString() == "<")
                            {
                                if (PFCMatchPrice <= MITPrice)
                                    if (MIT != null)
                                    {
                                        MIT(dr[j]["ProductId"].ToString(), dr[j]["Condition"].ToString(), dr[j]["Price"].ToString());
                                        objWriterMIT.WriteEntryData(System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + ", MIT, " + dr[j]["ProductId"].ToString() + ", " + dr[j]["Condition"].ToString() + ", " + dr[j]["Price"].ToString());
                                        m_dtMITCondition.Rows.Remove(dr[j]);
                                    }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _errorWriterLOG.WriteEntryData(ex.ToString());
            }
        }

        /// <remarks/>
        public void EnableWorkingOrder()
        {
            try
            {
                // Only switches tracking; the rows themselves come from
                // PSGAPI_solnobexAPI_PFCQueryOrderReply.
                blWorkingOrder = true;
            }
            catch (Exception ex)
            {
                _errorWriterLOG.WriteEntryData(ex.ToString());
            }
        }

        /// <remarks/>
        public void DisableWorkingOrder()
        {
            try
            {
                blWorkingOrder = false;
            }
            catch (Exception ex)
            {
                _errorWriterLOG.WriteEntryData(ex.ToString());
            }
        }

        /// <remarks/>
        public DataTable GetWorkingOrder()
        {
            try
            {
                // When tracking is off the table is emptied before being returned; either way the
                // caller gets the live table itself, not a copy.
                if (!blWorkingOrder) m_dtWorkingOrder.Clear();
                return m_dtWorkingOrder;
            }
            catch (Exception ex)
            {
                _errorWriterLOG.WriteEntryData(ex.ToString());
                m_dtWorkingOrder.Clear();
                return m_dtWorkingOrder;
            }
        }

        /// <remarks/>
        public void EnableUnLiquidationOrder()
        {
            try
            {
                // Only switches tracking; positions are built by the unliquidated-data and
                // match-reply callbacks.
                if (!blUnLiquidationOrder)
                {
                    blUnLiquidationOrder = true;
                }
            }
            catch (Exception ex)
            {
                _errorWriterLOG.WriteEntryData(ex.ToString());
            }
        }

        /// <remarks/>
        public void DisableUnLiquidationOrder()
        {
            try
            {
                if (blUnLiquidationOrder)
                {
                    blUnLiquidationOrder = false;
                }
            }
            catch (Exception ex)
            {
                _errorWriterLOG.WriteEntryData(ex.ToString());
            }
        }

        /// <remarks/>
        public DataTable GetUnLiquidationOrder()
        {
            try
            {
                // Same rule as the working-order getter: emptied when tracking is off, and the
                // live table is returned.
                if (!blUnLiquidationOrder) m_dtUnLiquidation.Clear();
                return m_dtUnLiquidation;
            }
            catch (Exception ex)
            {
                _errorWriterLOG.WriteEntryData(ex.ToString());
                m_dtUnLiquidation.Clear();
                return m_dtUnLiquidation;
            }
        }

        protected internal void PSGAPI_solnobexAPI_PFCQueryUnLiquidationMainData(String count, String recordno, String investorAcno, String BS, String ProductId, String TotalOTQTY, String RefTotalPrice, String RefTotalPL, String AvgMatchPrice, String productKind, String currency, String realPrice, String multiplecomno, String multipleBS, String multipleMatchPrice1, String multipleMatchPrice2, String PriceDiff, String MultiName)
        {
            try
            {
                // Applies only while tracking is on and count is above 0; a non-numeric count
                // throws and is logged.
                if (blUnLiquidationOrder && Convert.ToInt32(count) > 0)
                {
                    // Record 1 starts a new snapshot, so the table is cleared before the first
                    // record is applied.
                    if (recordno == "1") m_dtUnLiquidation.Clear();

                    // Rows are keyed by account and product. The same side adds quantity and the
                    // opposite side nets against it: stored B 3 with an incoming S 5 gives 3 - 5 =
                    // -2, so the row flips to S 2, while an incoming S 3 deletes the row.
                    DataRow[] dr = m_dtUnLiquidation.Select("investorAcno = '" + investorAcno + "' and productId = '" + ProductId + "'");
                    if (dr.Length > 0)
                    {
                        if (dr[0]["BS"].ToString() == BS)
                        {
                            dr[0].BeginEdit();
                            dr[0]["TotalOTQTY"] = Convert.ToDouble(dr[0]["TotalOTQTY"].ToString()) + Convert.ToDouble(TotalOTQTY);
                            dr[0].EndEdit();
                        }
                        else
                        {
                            if (Convert.ToDouble(dr[0]["TotalOTQTY"].ToString()) - Convert.ToDouble(TotalOTQTY) == 0)
                                dr[0].Delete();
                            else if (Convert.ToDouble(dr[0]["TotalOTQTY"].ToString()) - Convert.ToDouble(TotalOTQTY) > 0)
                            {
                                dr[0].BeginEdit();
                                dr[0]["TotalOTQTY"] = Convert.ToDouble(dr[0]["TotalOTQTY"].ToString()) - Convert.ToDouble(TotalOTQTY);
                                dr[0].EndEdit();
                            }
                            else
                            {
                                dr[0].BeginEdit();
                                dr[0]["BS"] = BS;
                                dr[0]["TotalOTQTY"] = Convert.ToDouble(TotalOTQTY) - Convert.ToDouble(dr[0]["TotalOTQTY"].ToString());
                                dr[0].EndEdit();
                            }
                        }
                    }
                    else
                    {
                        DataRow newDataRow = m_dtUnLiquidation.NewRow();
                        newDataRow["investorAcno"] = investorAcno;
                        newDataRow["productId"] = ProductId;
                        newDataRow["BS"] = BS;
                        newDataRow["TotalOTQTY"] = TotalOTQTY;
                        newDataRow["productKind"] = productKind;
                        m_dtUnLiquidation.Rows.Add(newDataRow);
                    }
                }
            }
            catch (Exception ex)
            {
                _errorWriterLOG.WriteEntryData(ex.ToString());
            }
        }

        protected internal void PSGAPI_solnobexAPI_PFCQueryOrderReply(String investorAcno, String orderNo, String BS, String productId, String NoMatchQty, String productKind)
        {
            try
            {
                if (blWorkingOrder)
                {
                    // Single quotes in the order number are doubled so it can sit inside the
                    // filter literal.
                    DataRow[] dr = m_dtWorkingOrder.Select("orderNo = '" + orderNo.Replace("'", "''") + "'");
                    // A remaining quantity of zero or less deletes every row with this order
                    // number; otherwise the first row is updated or a new row is added.
                    if (Convert.ToDouble(NoMatchQty) <= 0)
                    {
                        foreach (DataRow r in dr) r.Delete();
                    }
                    else if (dr.Length > 0)
                    {
                        dr[0].BeginEdit();
                        dr[0]["NoMatchQty"] = NoMatchQty;
                        dr[0].EndEdit();
                    }
                    else
                    {
                        DataRow newDataRow = m_dtWorkingOrder.NewRow();
                        newDataRow["orderNo"] = orderNo;
                        newDataRow["investorAcno"] = investorAcno;
                        newDataRow["productId"] = productId;
                        newDataRow["BS"] = BS;
                        newDataRow["NoMatchQty"] = NoMatchQty;
                        newDataRow["productKind"] = productKind;
                        m_dtWorkingOrder.Rows.Add(newDataRow);
                    }
                }
            }
            catch (Exception ex)
            {
                _errorWriterLOG.WriteEntryData(ex.ToString());
            }
        }

        protected internal void PSGAPI_solnobexAPI_PFCQueryMatchReply(String investorAcno, String orderNo, String matchTime, String BS, String productId, String MatchPrice, String MatchQty, String netWorkId, String productKind, String matchseq, String matchpricefoot1, String matchpricefoot2, String note, String tradedate, String ORDERKIND)
        {
            try
            {
                // Applies each fill to the tracked positions with the same netting as the snapshot
                // feed; e.g. stored S 2 with a B fill of 5 gives 2 - 5 = -3, so the row becomes B
                // 3.
                if (blUnLiquidationOrder)
                {
                    DataRow[] dr = m_dtUnLiquidation.Select("investorAcno = '" + investorAcno + "' and productId = '" + productId + "'");
                    if (dr.Length > 0)
                    {
                        if (dr[0]["BS"].ToString() == BS)
                        {
                            dr[0].BeginEdit();
                            dr[0]["TotalOTQTY"] = Convert.ToDouble(dr[0]["TotalOTQTY"].ToString()) + Convert.ToDouble(MatchQty);
                            dr[0].EndEdit();
                        }
                        else
                        {
                            // An exact close sets the quantity to "0", then every row whose
                            // quantity text is exactly "0" is deleted, walking backwards so
                            // deletions do not shift the rows still to be checked.
                            if (Convert.ToDouble(dr[0]["TotalOTQTY"].ToString()) - Convert.ToDouble(MatchQty) == 0)
                            {
                                dr[0].BeginEdit();
                                dr[0]["TotalOTQTY"] = "0";
                                dr[0].EndEdit();
                                for (int i = m_dtUnLiquidation.Rows.Count - 1; i >= 0; i--)
                                {
                                    if (m_dtUnLiquidation.Rows[i]["TotalOTQTY"].ToString() == "0")
                                        m_dtUnLiquidation.Rows[i].Delete();
                                }
                            }
                            else if (Convert.ToDouble(dr[0]["TotalOTQTY"].ToString()) - Convert.ToDouble(MatchQty) > 0)
                            {
                                dr[0].BeginEdit();
                                dr[0]["TotalOTQTY"] = Convert.ToDouble(dr[0]["TotalOTQTY"].ToString()) - Convert.ToDouble(MatchQty);
                                dr[0].EndEdit();
                            }
                            else
                            {
                                dr[0].BeginEdit();
                                dr[0]["BS"] = BS;
                                dr[0]["TotalOTQTY"] = Convert.ToDouble(MatchQty) - Convert.ToDouble(dr[0]["TotalOTQTY"].ToString());
                                dr[0].EndEdit();
                            }
                        }
                    }
                    else
                    {
                        DataRow newDataRow = m_dtUnLiquidation.NewRow();
                        newDataRow["investorAcno"] = investorAcno;
                        newDataRow["productId"] = productId;
                        newDataRow["BS"] = BS;
                        newDataRow["TotalOTQTY"] = MatchQty;
                        newDataRow["productKind"] = productKind;
                        m_dtUnLiquidation.Rows.Add(newDataRow);
                    }
                }
            }
            catch (Exception ex)
            {
                _errorWriterLOG.WriteEntryData(ex.ToString());
            }
        }
	}
}
