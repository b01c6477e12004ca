/*
 * Holds the application's shared static state and helpers: an HTTP fetch that returns the body as
 * text, a proxy-settings reader, and a registration check. For a stand-alone install,
 * CheckRegistration reads the newest RegDefault ini file into regLines and cdkey, splits its first
 * line into three segments and encodes each with EncodeSegment. VerifyKey then mixes those
 * segments with a padded hash through BuildKeyPart and compares the result with the file's third
 * line, setting the reg2014/reg2015/reg2016 flags. For a MULTIUSER client, IsTdsServerRunning
 * queries the configured MySQL server instead, on a port that GetMySqlPort derives from cdkey or
 * MySqlPort.ini. Everything lives in static fields, so regLines and CDkeyForReg must be filled
 * before VerifyKey runs.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using ExtExpress;

namespace WindowsApplication1
{
	public static class cls_static
	{
		/// <summary>
		/// Lines of the chosen registration file: index 0 holds the dash-separated cd-key and index
		/// 2 holds the expected encoded key that VerifyKey compares against.
		/// </summary>
		private static string[] regLines;
		public static CookieContainer cookies;
		public static string filePath = "";
		/// <summary>
		/// Full first line of the registration file; getcd later reads its first segment to choose
		/// the alternate MySQL port.
		/// </summary>
		public static string cdkey = "";
		/// <summary>
		/// First numeric segment of the cd-key; VerifyKey uses its range to pick the hash class and
		/// the year flag.
		/// </summary>
		public static string CDkeyForReg = "";
		public static bool IsDemo = false;
		/// <summary>
		/// Year flags set by VerifyKey or IsTdsServerRunning; the code only ever sets one of them
		/// to true, though some branches leave reg2016 unchanged.
		/// </summary>
		public static bool reg2014 = false;
		public static bool reg2015 = false;
		public static bool reg2016 = false;

		/// <summary>
		/// Last port string resolved by GetMySqlPort, and the port last used for a server query.
		/// </summary>
		private static string portValue = "";
		private static string mysqlPort = "";
		/// <summary>
		/// Set only by getcd and never cleared here, so once true it stays true for the process.
		/// </summary>
		private static bool useAltPort = false;

		public static string captcha = "";

		public static bool websrv = false;
		
		public static bool IsStartFromPayroll = false;

		/// <summary>
		/// Appends one line to logADP.txt in the startup folder; any I/O failure is swallowed so
		/// logging can never interrupt the caller.
		/// </summary>
		public static void WriteLog(string msg)
		{
			try {
				System.IO.File.AppendAllText(Application.StartupPath + "\\logADP.txt", msg +  Environment.NewLine);
			} catch{}
		}

		/// <summary>
		/// Sends one HttpWebRequest and returns the whole response body as a string, or "" on any
		/// exception (bad URL, timeout, HTTP error status). Header is read as name/value pairs, so
		/// ("X-A","1","X-B","2") adds two headers; an odd count raises an index error inside the
		/// try and yields "". Empty or null optional arguments leave the request defaults in place.
		/// </summary>
		public static string GetResponse(string URL, string Method, bool KeepAlive, string Referer, CookieContainer CC, 
										 string Accept, string UserAgent, string ContentType, string PostData, params string[] Header)
		{
			HttpWebRequest cR;
			HttpWebResponse sR;
			Stream SS = null;
			try
			{
				cR = (HttpWebRequest)HttpWebRequest.Create(URL);
				cR.KeepAlive = KeepAlive;
				if (!string.IsNullOrEmpty(Method)) 	cR.Method = Method;
				if (!string.IsNullOrEmpty(Referer)) cR.Referer = Referer;
				if (CC != null) cR.CookieContainer = CC;
				if (!string.IsNullOrEmpty(Accept)) 	cR.Accept = Accept;
				if (!string.IsNullOrEmpty(UserAgent)) cR.UserAgent = UserAgent;
				if (!string.IsNullOrEmpty(ContentType)) cR.ContentType = ContentType;
				for (int i = 0; i < Header.Length; i += 2)
				{
					cR.Headers.Add(Header[i], Header[i+1]);
				}
				// A body is written only when PostData is non-empty, and it is encoded as ASCII,
				// so non-ASCII characters do not reach the server as typed.
				if (!string.IsNullOrEmpty(PostData))
				{
					using (Stream S = cR.GetRequestStream())
					{
						byte[] by = System.Text.Encoding.ASCII.GetBytes(PostData);
						S.Write(by, 0, by.Length);
						S.Close();
					}
				}
				// Timeout is in milliseconds, so the response wait is capped at 6 seconds.
				cR.Timeout = 6000;
				sR = (HttpWebResponse)cR.GetResponse();
				string retData = null;
				if (SS != null) SS.Close();
				SS = sR.GetResponseStream();
				using (StreamReader SR = new StreamReader(SS))
				{
					retData = SR.ReadToEnd();
					SR.Close();
					SR.Dispose();
				}
				return retData;
			}
			catch {return "";}
		}
		
		/// <summary>
		/// Fills the four ref outputs from Settings\proxySetting.xml under path. Each node is read
		/// in its own try, so a missing or bad node blanks only that value (port falls back to 0
		/// for a non-integer), and a missing file blanks all four. If loading the XML itself fails,
		/// the outer catch leaves the caller's values unchanged.
		/// </summary>
		public static void getproxySetting(string path, ref string name, ref int port, ref string uname, ref string pwd)
		{
			string xmlPath = path + "\\Settings\\proxySetting.xml";
			try
			{
    			if(File.Exists(xmlPath)==true){
    				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
    				// With a null resolver, the document does not fetch external DTDs or entities
    				// while loading.
    				doc.XmlResolver = null;
    				doc.Load(xmlPath);
    	
    				try
    				{
    					name = doc.SelectSingleNode("root/name").InnerXml;
    				}
    				catch (Exception ex)
    				{
    					name = "";
    				}
    			
    				try
    				{
    					port = Convert.ToInt32(doc.SelectSingleNode("root/port").InnerXml);
    				}
    				catch (Exception ex)
    				{
    					port=0;
    				}
    			
    				try
    				{
    					uname = doc.SelectSingleNode("root/username").InnerXml;
    				}
    				catch (Exception ex){
    					uname = "";
    				}
    			
    				try
    				{
    					pwd = doc.SelectSingleNode("root/password").InnerXml;
    				}
    				catch (Exception ex)
    				{
    					pwd = "";
    				}
    			}else{
    				name = "";
    				port=0;
    				uname="";
    				pwd="";
    			}
			}
			catch (Exception ex)
			{
			}
		}

        #region re-checking validity

        /// <summary>
        /// Returns whether this install counts as registered. When any RegDefault ini exists, the
        /// result comes from the key check. Otherwise it is true only for a MULTIUSER client whose
        /// configured server name differs from this machine's name; a non-multiuser install, or the
        /// server machine itself, gets false.
        /// </summary>
        public static bool CheckRegistration()
		{
			string strTDSType = "";
			bool vCheckRegistration = false;
			
			if (File.Exists(Application.StartupPath + "\\settings\\RegDefault.ini") || File.Exists(Application.StartupPath + "\\settings\\RegDefault2015.ini") || File.Exists(Application.StartupPath + "\\settings\\RegDefault2016.ini")) {
				
				// Files are tried newest first, so RegDefault2016.ini wins over 2015, which wins
				// over the plain RegDefault.ini.
				if(File.Exists(Application.StartupPath + "\\settings\\RegDefault2016.ini")){
					regLines = File.ReadAllLines(Application.StartupPath + "\\settings\\RegDefault2016.ini");
				}else if(File.Exists(Application.StartupPath + "\\settings\\RegDefault2015.ini")){
					regLines = File.ReadAllLines(Application.StartupPath + "\\settings\\RegDefault2015.ini");
				}else{
					regLines = File.ReadAllLines(Application.StartupPath + "\\settings\\RegDefault.ini");
				}
				cdkey = regLines[0];
				
				string[] @chgRegNo = (regLines[0].ToString().Split(new char[]{'-'} ));
				
				// The key line must have three non-empty dash-separated parts, such as
				// "700123-A-B"; an empty part ends the check with false.
				if(@chgRegNo[0].Length == 0 || @chgRegNo[1].Length == 0 || @chgRegNo[2].Length == 0)
				{
					return false;
				}
				
				//Check for cd-key is valid or not
		    	if(Convert.ToDouble(@chgRegNo[0]) < 700000 || Convert.ToDouble(@chgRegNo[0]) > 750000) 
		    	{
		    		DialogResult dres = MessageBox.Show("Registered cd-key is invalid.");
		    		return false;
		    	}
		    	
		    	CDkeyForReg = @chgRegNo[0];
				// Each segment gets its own modulus and offset, so the same digits encode
				// differently per segment; see EncodeSegment for a trace.
				string @chgCDkey  = EncodeSegment(@chgRegNo[0].ToString(),7,7436);
				string @chgTransactionS = EncodeSegment(@chgRegNo[1].ToString(),5,347);
				string @chgNoOfComputers = EncodeSegment(@chgRegNo[2].ToString(),9,19);
				
				vCheckRegistration = VerifyKey(@chgCDkey, @chgTransactionS, @chgNoOfComputers);
				return vCheckRegistration;
				
			}else{
				//check for TDS client/server installation

				if(Directory.Exists(Application.StartupPath + "\\Settings"))
				{
					if(File.Exists(Application.StartupPath + "\\Settings\\TDSTYPE.ini"))
					{
						strTDSType = (File.ReadAllText(Application.StartupPath + "\\Settings\\TDSTYPE.ini")).Replace(Environment.NewLine, "").Trim();
					}
				}
				
				string strServerName = "";
				if(File.Exists(Application.StartupPath + "\\Config\\config.xml"))
				{
					System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
					doc.XmlResolver = null;
					doc.Load(Application.StartupPath + "\\Config\\config.xml");
					System.Xml.XmlNodeList nodeList = doc.GetElementsByTagName("ServerName");
					strServerName = nodeList.Item(0).InnerText;
				}
				
				WriteLog("Server Name : " + strServerName + "  :: Machnine Name : " + Environment.MachineName.ToLower() + " :: TDSType : " + strTDSType);
				
				// Only MULTIUSER clients pointed at another machine can pass here. When noIP.txt
				// is absent and the configured server name equals this machine's local IP, the
				// server checks are skipped. In every other client case IsTdsServerRunning runs
				// first, and it may exit or restart the application before true is returned.
				if(strTDSType == "MULTIUSER")
				{
					if(strServerName.ToLower() != Environment.MachineName.ToLower())
					{
						if(!File.Exists(Application.StartupPath + "\\noIP.txt"))
						{
							if(strServerName ==  GetLocalIp())
							{
								vCheckRegistration = true;
							}else{
								IsTdsServerRunning();	
								vCheckRegistration = true;
							}							
						}else{
							IsTdsServerRunning();
							vCheckRegistration = true;
						}				
					}
				}		
			}
			return vCheckRegistration;
		}
		
		/// <summary>
		/// Turns a string into a digit string, character by character. A digit d appends d %
		/// modulus + offset and keeps only the last 6 characters (input of length 6) or 5 (other
		/// lengths). A non-digit c appends 200 % Asc(c) + offset with no trimming. Trace for
		/// "700001", 7, 7436: 7 gives "7436", then 0 gives "74367436" cut to "367436", the next
		/// three zeros keep "367436", and 1 gives "3674367437" cut to "367437". With offset 0,
		/// "12345" and modulus 7 yield "12345", and "9" yields "2".
		/// </summary>
		private static string EncodeSegment(string value, int modulus, int offset)
		{
			string functionReturnValue = null;
			int l = 0;
			string retS = "";
			string tI = "";

			tI = value;
			for (l = 1; l <= Strings.Len(value); l++) { 
				if (!Information.IsNumeric(Strings.Mid(value, l, 1)))
				{
					retS = retS + (200 % Strings.Asc(Strings.Mid(value, l, 1)) + offset);
				}
				else
				{
					var combined = retS;
					combined = (combined.Trim() + ((Convert.ToInt16(Strings.Mid(value, l, 1)) % modulus + offset)).ToString()).ToString();
					if (tI.Trim().Length == 6) {
						retS = (Strings.Len(combined) > 5) ? Strings.Right(combined, 6) : combined;
					} else {
					  retS = (Strings.Len(combined) > 5) ? Strings.Right(combined, 5) : combined;
					}
				}
			}
			functionReturnValue = retS;
			return functionReturnValue;
						
		}
		
		/// <summary>
		/// Mixes one source character with one key character. Two letters give
		/// Chr(Asc(a)+Asc(b)-65), so "B","C" yields "D". Two digits give their sum, or "0" when the
		/// sum has two digits (7+5). A digit with a letter gives EncodeSegment(letter,13,4), so "A"
		/// yields 200%65+4 = "9". A letter with a digit gives digit*Asc(letter)/90 as a double.
		/// </summary>
		private static string CombineChar(string first, string second, int position)
		{
			string functionReturnValue = null;
			string d1 = null;
			string d2 = null;
			if (!Information.IsNumeric(first) & !Information.IsNumeric(second)) {
				d2 = Convert.ToString(Strings.Chr(Strings.Asc(first) + Strings.Asc(second) - 65));
			} else if (Information.IsNumeric(first) & Information.IsNumeric(second)) {
				d2 = Convert.ToString(Conversion.Val(first) + Conversion.Val(second));
				if (Strings.Len(d2.Trim()) == 2)
				{
					d2 = "0";
				}
			} else if (Information.IsNumeric(first) & !Information.IsNumeric(second)) {
				d2 = EncodeSegment(second, 13, 4);
			} else if (!Information.IsNumeric(first) & Information.IsNumeric(second)) {
				d2 = (Conversion.Val(second) * Strings.Asc(first) / 90).ToString();
			}
			// At positions 1 and 5, a numeric result becomes the letter Chr(69+n), so "0" gives
			// "E" and "7" gives "L"; non-numeric results pass through.
			if (position == 1 | position == 5) {
				if (Information.IsNumeric(d2)) {
					d1 = Convert.ToString(Strings.Chr(69 + Convert.ToInt16(d2)));
				} else {
					d1 = d2;
				}
			} else {
				d1 = d2;
			}
			functionReturnValue = d1;
			return functionReturnValue;
		}
		
		/// <summary>
		/// Builds one six-piece encoded segment by pairing source characters 1 to 5 with key
		/// characters 5 down to 1 through CombineChar. Position 1 (first piece) and position 5
		/// (last piece) are forced into letters when numeric. The pieces are concatenated in the
		/// order d1, d2, d3, d4, d5, d6, and d4 and d5 come from the same character pair.
		/// </summary>
		private static string BuildKeyPart(string source, string key)
		{
			string functionReturnValue = null;

			string d1 = null;
			string d2 = null;
			string d3 = null;
			string d4 = null;
			string d5 = null;
			string d6 = null;
			int i = 0;
			string c1 = null;
			string d7 = null;
			string d8 = null;
			string d9 = null;
			string d10 = null;
			string d11 = null;
			string d12 = null;
			
			functionReturnValue = null;
			d7 = null;
			d8 = null;
			d9 = null;
			d10 = null;
			d11 = null;
			d12 = null;
			
			c1 = null;

			for (i = 0; i <= Strings.Len(key) - 1; i++) {
				c1 = c1 + MapDigit(Strings.Mid(key, i + 1, 1));
			}
			
			d1 = CombineChar(Strings.Mid(source, 1, 1), Strings.Mid(key, 5, 1), 1);
			d2 = CombineChar(Strings.Mid(source, 2, 1), Strings.Mid(key, 4, 1), 2);
			d3 = CombineChar(Strings.Mid(source, 3, 1), Strings.Mid(key, 3, 1), 3);
			d4 = CombineChar(Strings.Mid(source, 4, 1), Strings.Mid(key, 2, 1), 4);
			d5 = CombineChar(Strings.Mid(source, 4, 1), Strings.Mid(key, 2, 1), 4);
			d6 = CombineChar(Strings.Mid(source, 5, 1), Strings.Mid(key, 1, 1), 5);
			
			d11 = d1;
			d10 = d2;
			d9 = d3;
			d8 = d4;
			d7 = d5;
			d12 = d6;
			
			functionReturnValue = d11 + d10 + d9 + d8 + d7 + d12;
			return functionReturnValue;

		}

		/// <summary>
		/// Same character mixing as CombineChar, except that the letter-with-digit branch truncates
		/// the product with Conversion.Int and positions 1 and 6 are the ones mapped to letters.
		/// </summary>
		private static string CombineCharAlt(string first, string second, int position)
		{
			string functionReturnValue = null;

			string d1 = null;
			string d2 = null;
			string d3 = null;

			if (!Information.IsNumeric(first) & !Information.IsNumeric(second)) {
				d3 = Convert.ToString(Strings.Chr(Strings.Asc(first) + Strings.Asc(second) - 65));
			} else if (Information.IsNumeric(first) & Information.IsNumeric(second)) {
				d3 = Convert.ToString(Conversion.Val(first) + Conversion.Val(second));
				if (Strings.Len(d3.Trim()) == 2) {
					double d1t = Conversion.Val(Strings.Mid(d2, 1, 1)) + Conversion.Val(Strings.Mid(d2, 2, 1));
					d3 = d1t.ToString();
				}
			} else if (Information.IsNumeric(first) & !Information.IsNumeric(second)) {
				d3 = EncodeSegment(second, 13, 4);
			} else if (!Information.IsNumeric(first) & Information.IsNumeric(second)) {
				d3 = Conversion.Int(Conversion.Val(second) * Strings.Asc(first) / 90).ToString();
			}
			if (position == 1 | position == 6) {
				if (Information.IsNumeric(d3)) {
					d1 = Strings.Chr(69 + Convert.ToInt16(d3)).ToString();
				} else {
					d1 = d3;
				}
			} else {
				d1 = d3;
			}
			functionReturnValue = d1;
			return functionReturnValue;
		}
		
		/// <summary>
		/// Maps a single digit character to a letter (for example "0" to "S", "9" to "T"); several
		/// digits share a letter, and any other input returns null.
		/// </summary>
		private static string MapDigit(string m)
		{
			string functionReturnValue = null;
			
			functionReturnValue = null;
			
			string strd = Strings.UCase(m);
			
            switch (strd)
            {
                case "0":
                    functionReturnValue = "S";
                    break;
                case "1":
                    functionReturnValue = "A";
                    break;
                case "2":
                    functionReturnValue = "L";
                    break;
                case "3":
                    functionReturnValue = "A";
                    break;
                case "4":
                    functionReturnValue = "R";
                    break;
                case "5":
                    functionReturnValue = "Y";
                    break;
                case "6":
                    functionReturnValue = "Q";
                    break;
                case "7":
                    functionReturnValue = "A";
                    break;
                case "8":
                    functionReturnValue = "R";
                    break;
                case "9":
                    functionReturnValue = "T";
                    break;
            }
			return functionReturnValue;
		}

		/// <summary>
		/// Pads or cuts the input to 16 characters with PadKey, then replaces characters with
		/// digits via LetterToDigit. String.Replace rewrites every occurrence of a character at
		/// once, so repeated letters are all converted on their first visit. For example, a string
		/// starting "AB" starts "12" afterwards.
		/// </summary>
		private static string ToDigits(string m)
		{
			m = PadKey(m);
			int i = 0;
			for (i = 1; i <= Strings.Len(m); i++) {
				m = m.Replace(Strings.Mid(m, i, 1), LetterToDigit(Strings.Mid(m, i, 1)).ToString());
			}
			return m;
		}
		
		/// <summary>
		/// Maps an uppercase letter to a digit by its alphabet position modulo 10 (A=1 ... I=9,
		/// J=0, K=1 ... T=0, U=1 ... Z=6). Anything else goes through Convert.ToInt16, so a digit
		/// character maps to itself and a lowercase letter throws.
		/// </summary>
		private static int LetterToDigit(string m)
		{
			int functionReturnValue = 0;
			string c = m;
			
            switch (c)
            {
                case "A":
                    functionReturnValue = 1;
                    break;
                case "B":
                    functionReturnValue = 2;
                    break;
                case "C":
                    functionReturnValue = 3;
                    break;
                case "D":
                    functionReturnValue = 4;
                    break;
                case "E":
                    functionReturnValue = 5;
                    break;
                case "F":
                    functionReturnValue = 6;
                    break;
                case "G":
                    functionReturnValue = 7;
                    break;
                case "H":
                    functionReturnValue = 8;
                    break;
                case "I":
                    functionReturnValue = 9;
                    break;
                case "J":
                    functionReturnValue = 0;
                    break;

                case "K":
                    functionReturnValue = 1;
                    break;
                case "L":
                    functionReturnValue = 2;
                    break;
                case "M":
                    functionReturnValue = 3;
                    break;
                case "N":
                    functionReturnValue = 4;
                    break;
                case "O":
                    functionReturnValue = 5;
                    break;
                case "P":
                    functionReturnValue = 6;
                    break;
                case "Q":
                    functionReturnValue = 7;
                    break;
                case "R":
                    functionReturnValue = 8;
                    break;
                case "S":
                    functionReturnValue = 9;
                    break;
                case "T":
                    functionReturnValue = 0;
                    break;

                case "U":
                    functionReturnValue = 1;
                    break;
                case "V":
                    functionReturnValue = 2;
                    break;
                case "W":
                    functionReturnValue = 3;
                    break;
                case "X":
                    functionReturnValue = 4;
                    break;
                case "Y":
                    functionReturnValue = 5;
                    break;
                case "Z":
                    functionReturnValue = 6;
                    break;
                default:
                    functionReturnValue = Convert.ToInt16(m);
                    break;
            }
            return functionReturnValue;
		}
		
		/// <summary>
		/// Recomputes the expected encoded key and compares it with regLines[2], which must hold
		/// three dash-separated parts. The hash string from the chosen BasicAuth class is padded to
		/// 16 characters and cut into chars 1-5, 6-10 and 11-15 (the 16th is ignored). Each slice
		/// is reduced with EncodeSegment(...,7,0) and combined with the matching encoded cd-key
		/// segment through BuildKeyPart.
		/// </summary>
		private static bool VerifyKey(string cdKeyCode, string transactionCode, string computersCode)
		{
			
			string p4 = null;
			string p3 = null;
			string p2 = null;
			string p1 = null;
			string[] rr = {"BASICAUTH_KEY_PLACEHOLDER"};
			string abc = "";
			
			
			// Keys from 706050 up to 749999 use the ExtExpress hash class; lower keys use the
			// Express one.
			if(Convert.ToDouble(CDkeyForReg) >= 706050 && Convert.ToDouble(CDkeyForReg) < 750000){
				ExtExpress.BasicAuth p5 = new ExtExpress.BasicAuth(rr);
				abc = p5.getHashType();
				
			}else{
				Express.BasicAuth p5 = new Express.BasicAuth(rr);
				abc = p5.getHashType();
			}
								
			p4 = PadKey(abc);
			
			p1 = Strings.Mid(p4, 1, 5);
			p2 = Strings.Mid(p4, 6, 5);
			p3 = Strings.Mid(p4, 11, 5);
			p1 = EncodeSegment(p1, 7, 0);
			p2 = EncodeSegment(p2, 7, 0);
			p3 = EncodeSegment(p3, 7, 0);
			
			string newCDKey = BuildKeyPart(p1, cdKeyCode);
			string newTransactionsD = BuildKeyPart(p2, transactionCode);
			string newComputerID  = BuildKeyPart(p3, computersCode);
			
			string[] arrMP = regLines[2].Split(new char[]{'-'});
			// All three parts must match. Only then are the year flags set and true returned; any
			// mismatch returns false and leaves the flags untouched.
			if(arrMP[0] == newCDKey && arrMP[1] == newTransactionsD)
			{
				if(arrMP[2] == newComputerID)
				{
					// Year bands: 700000-706049 marks 2014, 706050-712499 marks 2015, and anything
					// higher (up to the 750000 cap checked earlier) marks 2016.
					if(Convert.ToDouble(CDkeyForReg) >= 700000 && Convert.ToDouble(CDkeyForReg) < 706050)
					{
						reg2014 = true;
						reg2015 = false;
					}
					else if(Convert.ToDouble(CDkeyForReg) >= 706050 && Convert.ToDouble(CDkeyForReg) < 712500)
					{
						reg2014 = false;
						reg2015 = true;
					}
					else
					{
						reg2014 = false;
						reg2015 = false;						
						reg2016 = true;
					}
					return true;
				}
			}
			
			return false;

		}
		
		/// <summary>
		/// Forces the string to exactly 16 characters: a longer one keeps its first 16, and a
		/// shorter one gets the leading characters of the fixed digit string appended. A
		/// 10-character input therefore gains the first 6 characters of that string.
		/// </summary>
		private static string PadKey(string m)
		{
			string functionReturnValue = null;
			
			
			string c = null;
			string p = null;
			
			p = "3713043789101130";
			
			if (Strings.Len(m) < 16)
			{
				c = m + Strings.Left(p, 16 - Strings.Len(m));
			}
			else
			{
				c = Strings.Left(m, 16);
			}
			functionReturnValue = c;
			
			return functionReturnValue;
		}

        #region MySQL port
        /// <summary>
        /// Resolves the MySQL port string. getcd runs first so that useAltPort reflects cdkey. A
        /// Settings\MySqlPort.ini file overrides everything (newlines stripped, trimmed); otherwise
        /// the port is 3310 for the alternate key range or 3306. The Settings folder is created if
        /// it is missing. Any exception returns null.
        /// </summary>
        private static string GetMySqlPort()
        {
            string s = null;

            getcd();

            string f2;
            try
            {

                f2 = null;

                Scripting.FileSystemObject fso = new Scripting.FileSystemObjectClass();

                if (!fso.FolderExists(Application.StartupPath + "\\Settings"))
                {
                    fso.CreateFolder(Application.StartupPath + "\\Settings");
                }

                f2 = Application.StartupPath + "\\Settings\\MySqlPort.ini";

                if (fso.FileExists(f2))
                {
                    portValue = File.ReadAllText(f2);
                    portValue = portValue.Replace(Environment.NewLine, "").Trim();
                }
                else if(useAltPort)
                {
                    portValue = "3310";
                }
                else
                {
                    portValue = "3306";
                }

                s = portValue;
                fso = null;
                return s;


            }
            catch (Exception ex)
            {
                return s;
            }

        }

        /// <summary>
        /// Sets useAltPort when the first segment of cdkey is between 875000 and 900000 inclusive.
        /// An empty cdkey splits into one empty part and is skipped.
        /// </summary>
        private static void getcd()
        {
            string[] arrCDkey = new string[3];
            arrCDkey = cdkey.Split(new char[] {'-'});
            if (arrCDkey[0].Length > 0)
            {
                if(Convert.ToDouble(arrCDkey[0]) >= 875000){
                    if(Convert.ToDouble(arrCDkey[0]) <= 900000){
                        useAltPort = true;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// For a MULTIUSER client with a Config\config.xml, checks the server named by the first
        /// ServerName element in a fixed order. First the server must show today's entry; then this
        /// machine must be mapped to it; then a default active row decides the outcome. A failure
        /// at either of the first two steps shows a message and terminates the process with exit
        /// code -1. A missing default row opens the registration form modally and restarts the
        /// application. When the row exists, the year flag comes from GetServerYear.
        /// </summary>
        public static void IsTdsServerRunning()
		{
			string strTDSType = "";
			XmlDocument doc = null;
						
			if(Directory.Exists(Application.StartupPath + "\\Settings"))
			{
				if(File.Exists(Application.StartupPath + "\\Settings\\TDSTYPE.ini"))
				{
					strTDSType = (File.ReadAllText(Application.StartupPath + "\\Settings\\TDSTYPE.ini")).Replace(Environment.NewLine, "").Trim();
				}
			}

			
			if(strTDSType == "MULTIUSER")
			{
				if(Directory.Exists(Application.StartupPath + "\\Config"))
				{
					if(File.Exists(Application.StartupPath + "\\Config\\config.xml"))
					{
						string strServerName = "";
						doc = new XmlDocument();
						doc.XmlResolver = null;
						doc.Load(Application.StartupPath + "\\Config\\config.xml");
						System.Xml.XmlNodeList nodeList = doc.GetElementsByTagName("ServerName");
						strServerName = nodeList.Item(0).InnerText;

						WriteLog("Server Name :: " + strServerName);

						if(chheRunningEntry(strServerName))
						{
							if(chheRunningMachine(strServerName))
							{
								if(!isPresentInTable(strServerName))
								{
									frm_register frm = frm_register.getObj();
									DialogResult dres = frm.ShowDialog();									
									Application.Restart();
									return;
								}
								else{
									double intY = GetServerYear(strServerName);
									if(intY == 2016)
									{
										reg2016 = true;
									}
									else if(intY == 2015)
									{
										reg2015 = true;
									}
									else if(intY == 2014)
									{
										reg2014 = true;
									}
									else{
										// An unknown year clears the 2014 and 2015 flags, but
										// reg2016 keeps whatever value it already had.
										reg2014 = false;
										reg2015 = false;
									}

									return;
								}
							}
							else
							{
								MessageBox.Show("This system is not mapped to TDS Server. Application terminated.");
								Environment.Exit(-1);
								return;
							}
						}
						else{
							MessageBox.Show("TDS Server is not running. Application terminated.");
							Environment.Exit(-1);
						}							
					}
				}
			}
		}

        /// <summary>
        /// True when tdsmain.activeuser has at least one row with id=-1 and IsDefaultActive=1. A
        /// MySqlException gives false, while other exception types propagate to the caller.
        /// </summary>
        private static bool isPresentInTable(string serverName)
        {
            bool sq = false;

            string dy = FormatDate(DateTime.Now).ToString();
            string sqlcon = "select count(*) from  activeuser where id=-1 and IsDefaultActive=1";

            mysqlPort = GetMySqlPort();

            try
            {
                MySql.Data.MySqlClient.MySqlConnection com = new MySql.Data.MySqlClient.MySqlConnection("Data Source=" + (serverName) + ";User ID=root;Password=DB_PASSWORD_PLACEHOLDER;database=tdsmain;port = " + mysqlPort + "");

                com.Open();

                MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand(sqlcon, com);

                int count = Convert.ToInt32(cmd.ExecuteScalar());
                if (count > 0)
                {
                    sq = true;
                }
            }
            catch (MySql.Data.MySqlClient.MySqlException ex)
            {
                sq = false;
            }
            return sq;
        }
        /// <summary>
        /// Probes bankdata for marker rows from newest to oldest, using a fresh connection for each
        /// probe. ServerActive1617 gives 2016, otherwise ServerActive1516 gives 2015, otherwise
        /// ServerActive1415 gives 2014. If none is found, or a probe fails with a MySqlException,
        /// the result is 0.
        /// </summary>
        private static double GetServerYear(string serverName)
        {
            double doub = 0;

            string dy = FormatDate(System.DateTime.Now).ToString();
            string sql = "SELECT bankname FROM bankdata where bankname = 'ServerActive1617' ";

            mysqlPort = GetMySqlPort();

            try
            {
                MySql.Data.MySqlClient.MySqlConnection com = new MySql.Data.MySqlClient.MySqlConnection("Data Source=" + (serverName) + ";User ID=root;Password=DB_PASSWORD_PLACEHOLDER;database=tdsmain;port = " + mysqlPort + "");

                com.Open();

                MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand(sql, com);

                string st = Convert.ToString(cmd.ExecuteScalar());

                if(st == "ServerActive1617")
                {
                    doub = 2016;
                }
                else
                {
                    doub = 0;
                }

            }
            catch (MySql.Data.MySqlClient.MySqlException ex)
            {
                doub = 0;
            }


            if(doub == 0)
            {
                doub = 0;
                
                sql = "SELECT bankname FROM bankdata where bankname = 'ServerActive1516' ";

                mysqlPort = GetMySqlPort();

                try
                {
                    MySql.Data.MySqlClient.MySqlConnection com = new MySql.Data.MySqlClient.MySqlConnection("Data Source=" + (serverName) + ";User ID=root;Password=DB_PASSWORD_PLACEHOLDER;database=tdsmain;port = " + mysqlPort + "");

                    com.Open();

                    MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand(sql, com);

                    string st = Convert.ToString(cmd.ExecuteScalar());

                    if (st == "ServerActive1516")
                    {
                        doub = 2015;
                    }
                    else
                    {
                        doub = 0;
                    }

                }
                catch (MySql.Data.MySqlClient.MySqlException ex)
                {
                    doub = 0;
                }
            }


            if(doub == 0)
            {
                doub = 0;

                sql = "SELECT bankname FROM bankdata where bankname = 'ServerActive1415' ";

                mysqlPort = GetMySqlPort();

                try
                {
                    MySql.Data.MySqlClient.MySqlConnection com = new MySql.Data.MySqlClient.MySqlConnection("Data Source=" + (serverName) + ";User ID=root;Password=DB_PASSWORD_PLACEHOLDER;database=tdsmain;port = " + mysqlPort + "");

                    com.Open();

                    MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand(sql, com);

                    string st = Convert.ToString(cmd.ExecuteScalar());

                    if (st == "ServerActive1415")
                    {
                        doub = 2014;
                    }
                    else
                    {
                        doub = 0;
                    }

                }
                catch (MySql.Data.MySqlClient.MySqlException ex)
                {
                    doub = 0;
                }
            }

            return doub;
        }

        /// <summary>
        /// True when activeuser has an id=-1 row whose computername equals today's date string from
        /// FormatDate. MySQL errors are logged and give false.
        /// </summary>
        private static bool chheRunningEntry(string serverName)
		{
			bool sq = false;
			
			string dy = FormatDate(DateTime.Now).ToString();
			string sqlcon = "select count(*) from  activeuser where id=-1 and computername=@computername";
						
			mysqlPort = GetMySqlPort();
			WriteLog("sql port :: " + mysqlPort.ToString());

			try
			{
				MySql.Data.MySqlClient.MySqlConnection com = new MySql.Data.MySqlClient.MySqlConnection("Data Source=" +  (serverName) +";User ID=root;Password=DB_PASSWORD_PLACEHOLDER;database=tdsmain;port=" + mysqlPort + "");
				
				com.Open();
				
				MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand(sqlcon, com);
				cmd.Parameters.AddWithValue("@computername", dy);
				
				int count = Convert.ToInt32(cmd.ExecuteScalar());
				WriteLog("Server Count. :: " + count.ToString());
				if(count>0)
				{
					sq=true;
				}
			}
			catch (MySql.Data.MySqlClient.MySqlException ex)
			{
				WriteLog("Server Running Error :: " + ex.Message.ToString());
				sq=false;
			}
			return sq;
		
			
		}
		
		/// <summary>
		/// Builds a date key as the year followed by a zero-padded two-digit month and day; month
		/// 3, day 7 gives the year followed by "0307".
		/// </summary>
		private static string FormatDate(DateTime m)
		{
			string functionReturnValue = null;
			functionReturnValue = null;
			
			functionReturnValue = m.Year.ToString();
			
			
			if(Convert.ToDouble(m.Month) < 10)
			{
				functionReturnValue = functionReturnValue + "0" + m.Month;
			}else{
				functionReturnValue = functionReturnValue + m.Month;
			}
			
			if(m.Day < 10)
			{
				functionReturnValue = functionReturnValue + "0" + m.Day;
			}else
			{
				functionReturnValue = functionReturnValue + m.Day;
			}
			
			return functionReturnValue;

		}
		
		/// <summary>
		/// True when activeuser contains this machine's name or, failing that, its local IP. The IP
		/// query still runs with an empty value when noIP.txt exists. The machine-name match
		/// returns first; MySQL errors are logged and give false.
		/// </summary>
		private static bool chheRunningMachine(string serverName)
		{
			
			string p = Environment.MachineName;
			
			string ABC = "";
			
			if(!File.Exists(Application.StartupPath + "\\noIP.txt"))
			{
				ABC = GetLocalIp();
			}
			
			WriteLog("IpAdd. :: " + ABC);
			
			bool sqq = false;
			string dy = FormatDate(System.DateTime.Now).ToString();
			string sqlcon = "select count(*) from  activeuser where computername=@computername";
			string sqlcon1 = "select count(*) from  activeuser where computername=@computername";
			
			
			mysqlPort = GetMySqlPort();
			
			
			try
			{
				MySql.Data.MySqlClient.MySqlConnection com = new MySql.Data.MySqlClient.MySqlConnection("Data Source=" +  (serverName) +";User ID=root;Password=DB_PASSWORD_PLACEHOLDER;database=tdsmain;port = " + mysqlPort + "");				
				com.Open();
				WriteLog("Connected With My SQL Server.");

				MySql.Data.MySqlClient.MySqlCommand cmd1 = new MySql.Data.MySqlClient.MySqlCommand(sqlcon, com);
				cmd1.Parameters.AddWithValue("@computername", p);
				
				int count = Convert.ToInt32(cmd1.ExecuteScalar());
				WriteLog("Count. :: " + count.ToString());
				if(count>0)
				{
					sqq=true;
					return sqq;
				}
				else
				{
				MySql.Data.MySqlClient.MySqlCommand cmd2 = new MySql.Data.MySqlClient.MySqlCommand(sqlcon1, com);
				cmd2.Parameters.AddWithValue("@computername", ABC);
				count = Convert.ToInt32(cmd2.ExecuteScalar());
				WriteLog("IP Count. :: " + count.ToString());
				if(count > 0)
				{
					sqq = true;
					return sqq;
				}
				}
			}
			catch (MySql.Data.MySqlClient.MySqlException ex)
			{
				WriteLog("Connect With My SQL Server error :: " + ex.Message);
				sqq=false;
			}
			return sqq;
			
		}
		
		/// <summary>
		/// Resolves this host's addresses and returns the last one when its fourth or fifth
		/// character is a dot, which fits a dotted IPv4 form whose first group has three digits.
		/// Otherwise it returns the third address in the list.
		/// </summary>
		private static string GetLocalIp()
		{
            string a = ""; a = System.Net.Dns.GetHostName();
			System.Net.IPHostEntry mnm=System.Net.Dns.GetHostEntry(a);
			System.Net.IPAddress[] acn=mnm.AddressList;
			
			if(acn[acn.Length - 1].ToString().Substring(3,1)=="." || acn[acn.Length - 1].ToString().Substring(4,1)==".")
				{
					return  acn[acn.Length - 1].ToString();
				}
				else
				{
					return acn[2].ToString();
				}
		}
		
		#endregion
		
		
	}
}
