/*
 * Loads single archival description records from the MySQL table skráningar into the current
 * cSkráning object, and runs list queries that return DataTables. The instance lookups either take
 * a row id directly or first resolve one with a SELECT id query, then hand that id to an id-based
 * loader. The id can be resolved by identifier, by the object's own filled properties, or by seven
 * given criteria. The Innra, Vefur and plain variants differ mainly in which connection string
 * they use. Every query is assembled as SQL text, and user strings pass through öruggurStrengur or
 * MySqlHelper.EscapeString before they are placed between single quotes.
 */
using System;
using System.Data;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using System.Text.RegularExpressions;
using ClassLibraryGeymir.Properties;


namespace ClassLibraryGeymir
{
	/*
	 * Þessi klasi gefur svæði fyrir skráningar samkvæmt ISAD(G). Auk þess er svæði fyrir
	 * skráningarnar sjálfar úr töflunni skráningar í MySQL gagnagrunni.
	 */
	public partial class cSkráning
	{
		/// <summary>
		/// Escapes a value so it can sit inside a single-quoted SQL literal. A null input comes
		/// back as null, and string concatenation or string.Format then writes it as empty text, so
		/// a null value ends up compared against ''.
		/// </summary>
		private static string öruggurStrengur(string strGildi)
		{
			return strGildi == null ? null : MySqlHelper.EscapeString(strGildi);
		}

		/*
		 * Færslus sækir aðeins EINA skráningu úr gagnagrunni. Þetta er hin venjulega færsla
		 * fyrir tölvur hjá notandan í geymslunni.
		 */
		public void sækjaSkráninguInnra(int iSkráningarID, string strNotandi)
		{
			// The id is an int, so formatting it can only put digits and an optional minus sign
			// into the query text.
			string strSkipun = string.Format("SELECT * FROM `skráningar` WHERE id='{0}'", iSkráningarID);
			// ExecuteDataRow gives the first row of the result, or null when there is none; the
			// id-based WHERE matches at most one record if id is unique.
			DataRow drGögn = MySqlHelper.ExecuteDataRow(ClassLibraryGeymir.Properties.Settings.Default.connStrInnra,
				strSkipun);

			// Only a found row is copied into the properties. The text columns go through
			// Convert.ToString, which turns a DBNull into an empty string. The int columns go
			// through Convert.ToInt32, which throws on DBNull, so those columns must hold values.
			if (drGögn != null)
			{
				m_iID = Convert.ToInt32(drGögn["id"]);

				Vörslustofnun = Convert.ToInt32(drGögn["vörslustofnun"]);
				Skjalamyndari = Convert.ToInt32(drGögn["skjalamyndari"]);
				TilheyrirSkráningu = Convert.ToInt32(drGögn["tilheyrir_skráningu"]);
				Ritskoðun = Convert.ToString(drGögn["ritskoðun"]);
				Auðkenni = Convert.ToString(drGögn["auðkenni"]);
				Heiti = Convert.ToString(drGögn["heiti"]);
				m_strTímabil = Convert.ToString(drGögn["tímabil"]);

				Upplýsingastig = Convert.ToString(drGögn["upplýsingastig"]);
				MagnLýsing = Convert.ToString(drGögn["magn_lýsing"]);

				HeitiSkjalamyndara = Convert.ToString(drGögn["heiti_skjalamyndara"]);
				SagaSkjalamyndara = Convert.ToString(drGögn["saga_skjalamyndara"]);
				SagaSkjalanna = Convert.ToString(drGögn["saga_skjalanna"]);
				AfhendingarOgTilfærslur = Convert.ToString(drGögn["afhendingar_tilfærslur"]);

				YfirlitOgInnihald = Convert.ToString(drGögn["yfirlit_innihald"]);
				Tímaáætlanir = Convert.ToString(drGögn["tímaáætlanir"]);
				FyrirsjáanlegarViðbætur = Convert.ToString(drGögn["fyrirsjáanlegar_viðbætur"]);

				InnriSkipan = Convert.ToString(drGögn["innri_skipan"]);
				SkilyrðiFyrirAðgengi = Convert.ToString(drGögn["skilyrði_aðgengi"]);
				SkilyrðiUmEndurprentun	= Convert.ToString(drGögn["skilyrði_endurprentun"]);
				Tungumál = Convert.ToString(drGögn["tungumál"]);
				YtriEinkenniOgTæknilegSkilyrði = Convert.ToString(drGögn["ytri_einkenni"]);

				Hjálpargögn = Convert.ToString(drGögn["hjálpargögn"]);
				TilvistOgStaðsetningFrumrita = Convert.ToString(drGögn["tilvist_frumrita"]);
				TilvistOgStaðsetningAfrita = Convert.ToString(drGögn["tilvist_afrita"]);
				SkyldSkjöl = Convert.ToString(drGögn["skyld_skjöl"]);

				Útgáfuupplýsingar = Convert.ToString(drGögn["útgáfuupplýsingar"]);
				Athugasemdir = Convert.ToString(drGögn["athugasemdir"]);
				AthugasemdirSkjalavarðar = Convert.ToString(drGögn["athugasemdir_skjalavarðar"]);
				ReglurOgVenjur = Convert.ToString(drGögn["reglur_venjur"]);
				Dagsetningar = Convert.ToString(drGögn["dagsetningar"]);

				m_strHverSkráði = Convert.ToString(drGögn["hver_skráði"]);
				// Missing dates become DateTime.MinValue rather than throwing, so callers can test
				// for MinValue to detect an empty date.
				m_dtmDagsSkráð = drGögn["dags_skráð"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(drGögn["dags_skráð"]);
				m_strHverBreytti = Convert.ToString(drGögn["hver_breytti"]);
				m_dtmDagsBreytt = drGögn["dags_breytt"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(drGögn["dags_breytt"]);
				// A NULL tilbuin reads as 0. The leita searches filter on tilbuin = 1, so such a
				// record would not appear in their results.
				Tilbuin = drGögn["tilbuin"] is DBNull ? 0 : Convert.ToInt32(drGögn["tilbuin"]);

				// The field takes the Convert.ToBoolean reading of the column. The Tekkad property
				// below is set from the column's text instead, and is true only when that text is
				// exactly "1".
				m_bTekkad = Convert.ToBoolean(drGögn["tekkad"]);

				if (drGögn["tekkad"].ToString() == "1")
				{
					Tekkad = true;
				}
				else
				{
					Tekkad = false;
				}
			}
			else
			{
				// No row matched the id, so the object is passed to hreinsaHlut instead of being
				// filled.
				hreinsaHlut();
			}
		}

		/*
		 * Færslus sækir aðeins EINA skráningu úr gagnagrunni. Þetta er fyrir vef.
		 */
		public void sækjaSkráninguVefur(int iSkráningarID)
		{
			// Same query as the Innra loader but against the connStrVef connection. This loader
			// does not read the tilbuin and tekkad columns, so those properties keep whatever
			// values they had.
			string strSkipun = string.Format("SELECT * FROM `skráningar` WHERE id='{0}'", iSkráningarID);
			DataRow drGögn = MySqlHelper.ExecuteDataRow(Settings.Default.connStrVef, strSkipun);

			if (drGögn != null)
			{
				m_iID = Convert.ToInt32(drGögn["id"]);

				Vörslustofnun = Convert.ToInt32(drGögn["vörslustofnun"]);
				Skjalamyndari = Convert.ToInt32(drGögn["skjalamyndari"]);
				TilheyrirSkráningu = Convert.ToInt32(drGögn["tilheyrir_skráningu"]);
				Ritskoðun = Convert.ToString(drGögn["ritskoðun"]);
				Auðkenni = Convert.ToString(drGögn["auðkenni"]);
				Heiti = Convert.ToString(drGögn["heiti"]);
				m_strTímabil = Convert.ToString(drGögn["tímabil"]);

				Upplýsingastig = Convert.ToString(drGögn["upplýsingastig"]);
				MagnLýsing = Convert.ToString(drGögn["magn_lýsing"]);

				HeitiSkjalamyndara = Convert.ToString(drGögn["heiti_skjalamyndara"]);
				SagaSkjalamyndara = Convert.ToString(drGögn["saga_skjalamyndara"]);
				SagaSkjalanna = Convert.ToString(drGögn["saga_skjalanna"]);
				AfhendingarOgTilfærslur = Convert.ToString(drGögn["afhendingar_tilfærslur"]);

				YfirlitOgInnihald = Convert.ToString(drGögn["yfirlit_innihald"]);
				Tímaáætlanir = Convert.ToString(drGögn["tímaáætlanir"]);
				FyrirsjáanlegarViðbætur = Convert.ToString(drGögn["fyrirsjáanlegar_viðbætur"]);

				InnriSkipan = Convert.ToString(drGögn["innri_skipan"]);
				SkilyrðiFyrirAðgengi = Convert.ToString(drGögn["skilyrði_aðgengi"]);
				SkilyrðiUmEndurprentun = Convert.ToString(drGögn["skilyrði_endurprentun"]);
				Tungumál = Convert.ToString(drGögn["tungumál"]);
				YtriEinkenniOgTæknilegSkilyrði = Convert.ToString(drGögn["ytri_einkenni"]);

				Hjálpargögn = Convert.ToString(drGögn["hjálpargögn"]);
				TilvistOgStaðsetningFrumrita = Convert.ToString(drGögn["tilvist_frumrita"]);
				TilvistOgStaðsetningAfrita = Convert.ToString(drGögn["tilvist_afrita"]);
				SkyldSkjöl = Convert.ToString(drGögn["skyld_skjöl"]);

				Útgáfuupplýsingar = Convert.ToString(drGögn["útgáfuupplýsingar"]);
				Athugasemdir = Convert.ToString(drGögn["athugasemdir"]);
				AthugasemdirSkjalavarðar = Convert.ToString(drGögn["athugasemdir_skjalavarðar"]);
				ReglurOgVenjur = Convert.ToString(drGögn["reglur_venjur"]);
				Dagsetningar = Convert.ToString(drGögn["dagsetningar"]);

				m_strHverSkráði = Convert.ToString(drGögn["hver_skráði"]);
				// As in the Innra loader, a NULL date becomes DateTime.MinValue.
				m_dtmDagsSkráð = drGögn["dags_skráð"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(drGögn["dags_skráð"]);
				m_strHverBreytti = Convert.ToString(drGögn["hver_breytti"]);
				m_dtmDagsBreytt = drGögn["dags_breytt"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(drGögn["dags_breytt"]);
			}
			else
			{
				hreinsaHlut();
			}
		}
		/*
		 * Þetta fall er notað í afgreiðslukerfinu fyrir fólk sem er ekki í geymslunni.
		 */
		public static DataTable saekjaDtFyrirProfil(string[] pantanir, string strNotandi)
		{
			//Búum til streng sem að sækir það sem á að skrifa út
			String[] arrAudkenni = pantanir;
			// Joins each record to its custodian institution by vörslustofnun, to orders by
			// identifier, and to baskets by karfa. Only baskets whose notandi equals the escaped
			// strNotandi are kept, and the output also carries the basket number as Karfa.
			string strQuery = "SELECT s.heiti as Heiti, s.auðkenni as Auðkenni, s.heiti_skjalamyndara as Skjalamyndari, v.opinbert_heiti as Vörslustofnun, p.karfa as Karfa" +
								" FROM `skráningar` s,`vörslustofnanir` v, `pontun` p, `karfa` k " + 
								" WHERE v.ID = s.vörslustofnun AND s.auðkenni = p.audkenni AND k.karfa = p.karfa AND k.notandi = '" + öruggurStrengur(strNotandi) + "'" +
								" AND (";
			// Builds an OR chain over the identifiers; only the first term has no leading OR. For
			// pantanir {"A", "B"} the tail becomes "AND (s.auðkenni = 'A' OR s.auðkenni = 'B');".
			// The array needs at least one element for the parentheses to hold a condition.
			for (int i = 0; i != arrAudkenni.Length; i++)
			{
				if (i != 0)
					strQuery += " OR s.auðkenni = '" + öruggurStrengur(arrAudkenni[i]) +"'";
				else
					strQuery += "s.auðkenni = '" + öruggurStrengur(arrAudkenni[i]) + "'";
			}
			strQuery += ");";

			// DataTable.Load reads the whole result from the reader into a new table, which
			// becomes the return value.
			MySqlDataReader dr = MySqlHelper.ExecuteReader(Settings.Default.connStrVef, strQuery);
			DataTable dtReturn = new DataTable();
			dtReturn.Load(dr);
			return dtReturn;
		}

		/*
		 * Notað í afgreiðslukerfinu fyrir notendur sem eru ekki í geymslunni.
		 */
		public static DataTable saekjaDtFyrirKorfu(string[] pantanir)
		{
			//Búum til streng sem að sækir það sem á að skrifa út
			String[] arrAudkenni = pantanir;
			// Same identifier list as saekjaDtFyrirProfil but without the order and basket joins
			// or the user filter. It returns yfirlit_innihald as Innihald instead of the basket
			// number.
			string strQuery = "SELECT s.heiti as Heiti, s.auðkenni as Auðkenni, s.heiti_skjalamyndara as Skjalamyndari, v.opinbert_heiti as Vörslustofnun, s.yfirlit_innihald as Innihald" +
								" FROM `skráningar` s, `vörslustofnanir` v " +
								" WHERE v.ID = s.vörslustofnun" +
								" AND (";

			// The OR chain is built the same way as in saekjaDtFyrirProfil, so pantanir again
			// needs at least one element.
			for (int i = 0; i != arrAudkenni.Length; i++)
			{
				
				if (i != 0)
					strQuery += " OR s.auðkenni = '" + öruggurStrengur(arrAudkenni[i]) + "'";
				else
					strQuery += "s.auðkenni = '" + öruggurStrengur(arrAudkenni[i]) + "'";
			}
			strQuery += ");";

			MySqlDataReader dr = MySqlHelper.ExecuteReader(Settings.Default.connStrVef, strQuery);
			DataTable dtReturn = new DataTable();
			dtReturn.Load(dr);
			return dtReturn;
		}

		/*
		 * Færslan sækir eina skráningu út gagnagrunni með tilliti til þess að auðkenni er þekkt, 
		 * en ekki ID skráningarinnar í gagnagrunni.
		 */
		public void sækjaSkráninguVefur(string strAuðkenni)
		{
			// ExecuteScalar returns the first column of the first row, or null when no row
			// matches. Convert.ToInt32(null) gives 0, so "not found" arrives here as 0. If several
			// rows share the identifier, only the first one the server returns is used.
			int iID = Convert.ToInt32(MySqlHelper.ExecuteScalar(Settings.Default.connStrVef,
							string.Format("SELECT id FROM `skráningar` WHERE `auðkenni`='{0}'",
							öruggurStrengur(strAuðkenni))));

			// A found id is loaded through the int overload on the same web connection; 0 sends
			// the object to hreinsaHlut.
			if (iID != 0)
			{
				sækjaSkráninguVefur(iID);
			}
			else
			{
				hreinsaHlut();
			}
		}

		/*
		 * Færslan sækir eina skráningu út gagnagrunni með tilliti til þess að auðkenni er þekkt, 
		 * en ekki ID skráningarinnar í gagnagrunni.
		 */
		public void sækjaSkráningu(string strAuðkenni)
		{
			// Resolves the identifier through the connection string from
			// cTenging.sækjaTengiStreng, then hands the id to the sækjaSkráningu(int) overload.
			int iID = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(),
							string.Format("SELECT id FROM `skráningar` WHERE `auðkenni`='{0}'",
							öruggurStrengur(strAuðkenni))));

			if (iID != 0)
			{
				sækjaSkráningu(iID);
			}
			else
			{
				hreinsaHlut();
			}
		}
		/// <summary>
		/// Færslan sækir eina skráningu út gagnagrunni með tilliti til þess að auðkenni er þekkt, 
		/// en ekki ID skráningarinnar í gagnagrunni.
		/// Sérstök útfærsla fyrir væng.
		/// </summary>
		public void sækjaSkráninguInnra(string strAuðkenni, string strNotandi)
		{
			// Resolves the identifier on connStrInnra, then passes both the id and strNotandi to
			// the Innra int loader; a 0 result goes to hreinsaHlut.
			int iID = Convert.ToInt32(MySqlHelper.ExecuteScalar(ClassLibraryGeymir.Properties.Settings.Default.connStrInnra,
							string.Format("SELECT id FROM `skráningar` WHERE `auðkenni`='{0}'",
							öruggurStrengur(strAuðkenni))));

			if (iID != 0)
			{
				sækjaSkráninguInnra(iID, strNotandi);
			}
			else
			{
				hreinsaHlut();
			}
		}

		/*
		 * Færslan sækir eina skráningu út gagnagrunni með tilliti til hinna ýmsu breyta sem
		 * klasinn inniheldur. Almennt. Ef þarf að framkvæma eigin leit ættu notandi að nota
		 * þessa færslu. Ef notandi vill nota ákveðin leitarskilyrði upp á eigið einsdæmi er 
		 * best að nota næstu færslu og leita á ákveðnum dálkum gagnagrunnsins.
		 * Notað "instr" skipun MySql aðferðarinnar til að einfalda leit í gagnagrunni.
		 */
		public void sækjaSkráningu()
		{
			// The search criteria are the object's current property values, so callers set the
			// properties they want to match before calling.
			int iID = finnaSkráningu();

			// Unlike the identifier lookups, a zero result does not call hreinsaHlut, so the
			// object keeps the values used as search criteria.
			if (iID != 0)
			{
				sækjaSkráningu(iID);
			}
		}

		public void sækjaSkráninguVefur()
		{
			// Web counterpart of sækjaSkráningu(); it searches and loads through connStrVef, and
			// likewise leaves the object untouched when nothing matches.
			int iID = finnaSkráninguVefur();

			if (iID != 0)
			{
				sækjaSkráninguVefur(iID);
			}
		}

		/*
		 * Færslan notar SQL skipun í MySql aðferðinni sem finnur ID skráningar með 
		 * tilliti til hinna ýmsu breyta sem klasinn inniheldur.
		 * Notað "instr" skipun úr MySql fyrir leit í gagnagrunni
		 */
		public int finnaSkráningu()
		{
			// Collects one SQL condition per property that holds a value. An empty string or 0
			// means "do not filter on this".
			List<string> lstRes = new List<string>();

			// Upplýsingastig, Ritskoðun, tímabil and Heiti must match exactly, while the
			// instr(...)>0 conditions accept the value anywhere inside the column text.
			if (Upplýsingastig != "") lstRes.Add(string.Format("s.`upplýsingastig`='{0}'", öruggurStrengur(Upplýsingastig)));
			if (Vörslustofnun != 0) lstRes.Add(string.Format("s.`vörslustofnun`={0}", Vörslustofnun));
			if (Skjalamyndari != 0) lstRes.Add(string.Format("s.`skjalamyndari`={0}", Skjalamyndari));
			// instr returns the 1-based position of the substring or 0, so ">0" means "contains".
			// For example, HeitiSkjalamyndara "Jón" matches a column holding "Jónsson".
			if (HeitiSkjalamyndara != "") lstRes.Add(string.Format("instr(s.`heiti_skjalamyndara`, '{0}')>0", öruggurStrengur(HeitiSkjalamyndara)));
			if (AfhendingarOgTilfærslur != "") lstRes.Add(string.Format("instr(s.`afhendingar_tilfærslur`, '{0}')>0", öruggurStrengur(AfhendingarOgTilfærslur)));
			if (Auðkenni != "") lstRes.Add(string.Format("instr(s.`auðkenni`, '{0}')>0", öruggurStrengur(Auðkenni)));
			if (Ritskoðun != "") lstRes.Add(string.Format("s.`ritskoðun`='{0}'", öruggurStrengur(Ritskoðun)));
			if (Dagsetningar != "") lstRes.Add(string.Format("instr(s.`dagsetningar`, '{0}')>0", öruggurStrengur(Dagsetningar)));
			if (InnriSkipan != "") lstRes.Add(string.Format("instr(s.`innri_skipan`, '{0}')>0", MySqlHelper.EscapeString(InnriSkipan)));
			if (m_strTímabil != "") lstRes.Add(string.Format("s.`tímabil`='{0}'", öruggurStrengur(m_strTímabil)));
			if (Heiti != "") lstRes.Add(string.Format("s.`heiti`='{0}'", MySqlHelper.EscapeString(Heiti)));
			if (TilheyrirSkráningu != 0) lstRes.Add(string.Format("s.`tilheyrir_skráningu`={0}", TilheyrirSkráningu));
			if (YfirlitOgInnihald != "") lstRes.Add(string.Format("instr(s.`yfirlit_innihald`, '{0}')>0", MySqlHelper.EscapeString(YfirlitOgInnihald)));
			if (Athugasemdir != "") lstRes.Add(string.Format("instr(s.`athugasemdir`, '{0}')>0", MySqlHelper.EscapeString(Athugasemdir)));

			// The conditions are joined with AND. For Vörslustofnun 3 and Heiti "X" the WHERE
			// becomes "s.`vörslustofnun`=3 AND s.`heiti`='X'". With no conditions the WHERE is
			// FALSE, which matches nothing, so the method returns 0. When several rows match, only
			// the first id the server returns is used.
			return Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(),
					"SELECT id FROM `skráningar` s WHERE " + (lstRes.Count > 0 ? string.Join(" AND ", lstRes.ToArray()) : "FALSE")));
		}

		public int finnaSkráninguVefur()
		{
			// Builds exactly the same condition list as finnaSkráningu.
			List<string> lstRes = new List<string>();

			if (Upplýsingastig != "") lstRes.Add(string.Format("s.`upplýsingastig`='{0}'", öruggurStrengur(Upplýsingastig)));
			if (Vörslustofnun != 0) lstRes.Add(string.Format("s.`vörslustofnun`={0}", Vörslustofnun));
			if (Skjalamyndari != 0) lstRes.Add(string.Format("s.`skjalamyndari`={0}", Skjalamyndari));
			if (HeitiSkjalamyndara != "") lstRes.Add(string.Format("instr(s.`heiti_skjalamyndara`, '{0}')>0", öruggurStrengur(HeitiSkjalamyndara)));
			if (AfhendingarOgTilfærslur != "") lstRes.Add(string.Format("instr(s.`afhendingar_tilfærslur`, '{0}')>0", öruggurStrengur(AfhendingarOgTilfærslur)));
			if (Auðkenni != "") lstRes.Add(string.Format("instr(s.`auðkenni`, '{0}')>0", öruggurStrengur(Auðkenni)));
			if (Ritskoðun != "") lstRes.Add(string.Format("s.`ritskoðun`='{0}'", öruggurStrengur(Ritskoðun)));
			if (Dagsetningar != "") lstRes.Add(string.Format("instr(s.`dagsetningar`, '{0}')>0", öruggurStrengur(Dagsetningar)));
			if (InnriSkipan != "") lstRes.Add(string.Format("instr(s.`innri_skipan`, '{0}')>0", MySqlHelper.EscapeString(InnriSkipan)));
			if (m_strTímabil != "") lstRes.Add(string.Format("s.`tímabil`='{0}'", öruggurStrengur(m_strTímabil)));
			if (Heiti != "") lstRes.Add(string.Format("s.`heiti`='{0}'", MySqlHelper.EscapeString(Heiti)));
			if (TilheyrirSkráningu != 0) lstRes.Add(string.Format("s.`tilheyrir_skráningu`={0}", TilheyrirSkráningu));
			if (YfirlitOgInnihald != "") lstRes.Add(string.Format("instr(s.`yfirlit_innihald`, '{0}')>0", MySqlHelper.EscapeString(YfirlitOgInnihald)));
			if (Athugasemdir != "") lstRes.Add(string.Format("instr(s.`athugasemdir`, '{0}')>0", MySqlHelper.EscapeString(Athugasemdir)));

			// Runs the search on connStrVef instead of the cTenging connection string; FALSE again
			// yields 0 when no property is set.
			return Convert.ToInt32(MySqlHelper.ExecuteScalar(Settings.Default.connStrVef,
					"SELECT id FROM `skráningar` s WHERE " + (lstRes.Count > 0 ? string.Join(" AND ", lstRes.ToArray()) : "FALSE")));
		}

		/*
		 * Færslan sækir eina skráningu út gagnagrunni með tilliti til upplýsingastigs,
		 * auðkennis vörslustofnunar, nafns skjalamyndara, afhendingarár, fyrsta ártals,
		 * annars ártals á tímabili skráningar og titils skráningar.
		 * Eins og fram kemur eru leitarskilyrðin eingöngu þessi 7 en engin önnur úr gagnagrunninum.
		 */
		public void sækjaSkráningu(string pUpplýsingastig, string pAuðkenniVörslustofnunar,
							string pHeitiSkjalamyndara, string pAfendingarár, string pTímabilFrá,
							string pTímabilTil, string pHeiti)
		{
			// Joins the two period bounds with a hyphen only when both are given. "1900" and
			// "1950" give "1900-1950", while a lone bound gives just that year. The result is
			// later compared to tímabil as an exact string.
			string pTímabil = pTímabilFrá;

			if (pTímabilFrá != "" && pTímabilTil != "")
				pTímabil += "-";

			pTímabil += pTímabilTil;
			List<string> leitarskilyrði = new List<string>();

			if (pUpplýsingastig != "") leitarskilyrði.Add(string.Format("s.`upplýsingastig`='{0}'", öruggurStrengur(pUpplýsingastig)));
			// The custodian is matched by its auðkenni through a subquery that takes at most one
			// institution id.
			if (pAuðkenniVörslustofnunar != "") leitarskilyrði.Add(
													string.Format("(select id from `vörslustofnanir` where `auðkenni`='{0}' limit 1) = s.`vörslustofnun`",
																öruggurStrengur(pAuðkenniVörslustofnunar)));
			// The creator is matched by exact name in skjalamyndarar, again limited to one id.
			if (pHeitiSkjalamyndara != "") leitarskilyrði.Add(string.Format("(select id from `skjalamyndarar` where heiti='{0}' limit 1) = s.`skjalamyndari`", öruggurStrengur(pHeitiSkjalamyndara)));
			// Looks for the literal text "Afhent: " followed by the year, e.g. "Afhent: 1998",
			// inside afhendingar_tilfærslur.
			if (pAfendingarár != "") leitarskilyrði.Add(string.Format("instr(s.`afhendingar_tilfærslur`, 'Afhent: {0}')>0", öruggurStrengur(pAfendingarár)));
			if (pTímabil != "") leitarskilyrði.Add(string.Format("s.`tímabil`='{0}'", öruggurStrengur(pTímabil)));
			if (pHeiti != "") leitarskilyrði.Add(string.Format("s.`heiti`='{0}'", öruggurStrengur(pHeiti)));

			// As in finnaSkráningu, no criteria produce WHERE FALSE and thus id 0. If several rows
			// match, the first id is used.
			int iID = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(),
					"SELECT id FROM `skráningar` s WHERE " + (leitarskilyrði.Count > 0 ? string.Join(" AND ", leitarskilyrði.ToArray()) : "FALSE")));

			if (iID != 0)
			{
				sækjaSkráningu(iID);
			}
			else
			{
				hreinsaHlut();
			}
		}

		//Framan er aðalfærslur tengisins

		public static DataTable leita(string[] strVörslustofnanir, string[] strSkjalamyndarar,
						string[] strUpplýsingastig, string strLeitarorð, string strTímabil,
						string strAfhendingarár, string strRitskoðun)
		{
			// The base query already carries "tilbuin = 1 ", so the text never ends in a bare
			// "WHERE\n". Each later filter is therefore prefixed with AND, and the trailing WHERE
			// removal at the end does not apply to this base.
			string strQuery =
				"SELECT id,\n" +
				"auðkenni,\n" +
				"heiti_skjalamyndara  as skjalamyndari,\n" +
				"heiti, yfirlit_innihald as yfirlit_innihald, tímabil, SF_finnaStadsetninguSkraningar(id) as staðsetning, upplýsingastig, ritskoðun\n" +
				"FROM skráningar\n" +
				"WHERE\n tilbuin = 1 ";

			// An array whose first element is empty is treated as "no filter". The loop below
			// overwrites the caller's array elements in place with SQL fragments.
			if ((strVörslustofnanir != null) && (strVörslustofnanir.Length > 0) && (strVörslustofnanir[0] != ""))
			{
				// Only the first run of digits in each entry is used. For example, "Stofnun 12"
				// becomes " vörslustofnun = 12", so only digits from the entry reach the query.
				for (int i = 0; i < strVörslustofnanir.Length; i++)
					strVörslustofnanir[i] = string.Format(" vörslustofnun = {0}", Regex.Match(strVörslustofnanir[i], @"(\d+)").Groups[1].Value);

				strQuery += " AND (" + String.Join(" OR ", strVörslustofnanir) + ")\n";
			}

			if ((strSkjalamyndarar != null) && (strSkjalamyndarar.Length > 0) && (strSkjalamyndarar[0] != ""))
			{
				for (int i = 0; i < strSkjalamyndarar.Length; i++)
					strSkjalamyndarar[i] = string.Format("skjalamyndari = {0}", Regex.Match(strSkjalamyndarar[i], @"(\d+)").Groups[1].Value);

				if (!(strQuery.EndsWith("WHERE\n")))
					strQuery += "AND ";

				strQuery += "(" + String.Join(" OR ", strSkjalamyndarar) + ")\n";
			}

			// Each level is trimmed and escaped and then quoted. Several levels are OR-ed inside
			// one parenthesised group, which is AND-ed with the other filters.
			if ((strUpplýsingastig != null) && (strUpplýsingastig.Length > 0) && (strUpplýsingastig[0] != ""))
			{
				for (int i = 0; i < strUpplýsingastig.Length; i++)
					strUpplýsingastig[i] = string.Format("upplýsingastig = '{0}'", öruggurStrengur(strUpplýsingastig[i].Trim()));

				if (!(strQuery.EndsWith("WHERE\n")))
					strQuery += "AND ";

				strQuery += "(" + String.Join(" OR ", strUpplýsingastig) + ")\n";
			}

			if (!String.IsNullOrEmpty(strLeitarorð))
			{
				if (!(strQuery.EndsWith("WHERE\n")))
					strQuery += "AND ";

				// Full-text search in MySQL boolean mode over the listed columns, so operators
				// such as + and - in the search words take effect.
				strQuery += String.Format("MATCH(auðkenni, heiti, heiti_skjalamyndara, saga_skjalanna, afhendingar_tilfærslur, yfirlit_innihald, fyrirsjáanlegar_viðbætur, innri_skipan, ytri_einkenni, hjálpargögn, tilvist_frumrita, tilvist_afrita, skyld_skjöl, útgáfuupplýsingar, athugasemdir, athugasemdir_skjalavarðar) AGAINST ('{0}' IN BOOLEAN MODE)\n", MySqlHelper.EscapeString(strLeitarorð));
			}

			if (!String.IsNullOrEmpty(strTímabil))
			{
				// A single year "1950" is widened to "1950-1950". Any input must then be two
				// integers joined by a hyphen, or the Split index or Convert.ToInt32 throws.
				if (Regex.IsMatch(strTímabil, @"^\d\d\d\d$"))
					strTímabil += "-" + strTímabil;

				if (!(strQuery.EndsWith("WHERE\n")))
					strQuery += "AND ";

				// Keeps records whose first four period characters are at least the start year and
				// whose last four are at most the end year. For "1900-1950", a record with
				// "1920-1930" passes and one with "1890-1930" does not.
				strQuery += String.Format("(LEFT(tímabil,4) >= {0} AND RIGHT(tímabil,4) <={1})\n", Convert.ToInt32(strTímabil.Split('-')[0]), Convert.ToInt32(strTímabil.Split('-')[1]));
			}

			if (!String.IsNullOrEmpty(strAfhendingarár))
			{
				if (!(strQuery.EndsWith("WHERE\n")))
					strQuery += "AND ";

				// The delivery year matches either inside the identifier between hyphens, as in
				// "-1998-", or anywhere in afhendingar_tilfærslur.
				strQuery += String.Format("(INSTR(`auðkenni`, '-{0}-') > 0 OR INSTR(`afhendingar_tilfærslur`, '{0}') > 0)\n", öruggurStrengur(strAfhendingarár));
			}

			if (!String.IsNullOrEmpty(strRitskoðun))
			{
				if (!(strQuery.EndsWith("WHERE\n")))
					strQuery += "AND ";

				strQuery += String.Format("ritskoðun='{0}'\n", öruggurStrengur(strRitskoðun));
			}

			// "WHERE\n" is six characters, so this strips a WHERE that received no conditions.
			if (strQuery.EndsWith("WHERE\n"))
				strQuery = strQuery.Remove(strQuery.Length - 6);

			// The query runs on the cTenging connection string, and the first result table is
			// named leitarniðurstaða.
			DataSet dsReturn = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strQuery);
			dsReturn.Tables[0].TableName = "leitarniðurstaða";

			// Copy gives the caller a table detached from the DataSet, with the same name, schema
			// and rows.
			return dsReturn.Tables[0].Copy();
		}

		//Vefur 
		public static DataTable leitaVefur(string[] strVörslustofnanir, string[] strSkjalamyndarar,
						string[] strUpplýsingastig, string strLeitarorð, string strTímabil,
						string strAfhendingarár, string strRitskoðun, int page, int pagenum)
		{
			// The web search selects the creator id column skjalamyndari instead of the creator
			// name, plus afhendingar_tilfærslur, and does not use the location function.
			string strQuery =
				"SELECT id,\n" +
				"auðkenni,\n" +
				"skjalamyndari,\n" +
				"heiti, afhendingar_tilfærslur, yfirlit_innihald as yfirlit_innihald, tímabil, upplýsingastig\n";

			// A lone "*" counts as no search word. Otherwise the MATCH expression is also selected
			// as score so results can be ranked.
			if (!String.IsNullOrEmpty(strLeitarorð) && strLeitarorð != "*")
			{

				strQuery += String.Format(", MATCH(auðkenni, heiti, heiti_skjalamyndara, saga_skjalanna, afhendingar_tilfærslur, yfirlit_innihald, fyrirsjáanlegar_viðbætur, innri_skipan, ytri_einkenni, hjálpargögn, tilvist_frumrita, tilvist_afrita, skyld_skjöl, útgáfuupplýsingar, athugasemdir, athugasemdir_skjalavarðar) AGAINST ('{0}' IN BOOLEAN MODE) as score \n", MySqlHelper.EscapeString(strLeitarorð));

			}

			// As in leita, the base ends with the tilbuin condition, so each filter below starts
			// with AND.
			strQuery += "FROM skráningar\n" +
				"WHERE\n tilbuin = 1 ";




			// Same digit extraction as leita, and the caller's arrays are again rewritten in
			// place.
			if ((strVörslustofnanir != null) && (strVörslustofnanir.Length > 0) && (strVörslustofnanir[0] != ""))
			{
				for (int i = 0; i < strVörslustofnanir.Length; i++)
					strVörslustofnanir[i] = string.Format("vörslustofnun = {0}", Regex.Match(strVörslustofnanir[i], @"(\d+)").Groups[1].Value);

				strQuery += "AND (" + String.Join(" OR ", strVörslustofnanir) + ")\n";
			}

			if ((strSkjalamyndarar != null) && (strSkjalamyndarar.Length > 0) && (strSkjalamyndarar[0] != ""))
			{
				for (int i = 0; i < strSkjalamyndarar.Length; i++)
					strSkjalamyndarar[i] = string.Format("skjalamyndari = {0}", Regex.Match(strSkjalamyndarar[i], @"(\d+)").Groups[1].Value);

				if (!(strQuery.EndsWith("WHERE\n")))
					strQuery += "AND ";

				strQuery += "(" + String.Join(" OR ", strSkjalamyndarar) + ")\n";
			}

			if ((strUpplýsingastig != null) && (strUpplýsingastig.Length > 0) && (strUpplýsingastig[0] != ""))
			{
				for (int i = 0; i < strUpplýsingastig.Length; i++)
					strUpplýsingastig[i] = string.Format("upplýsingastig = '{0}'", öruggurStrengur(strUpplýsingastig[i].Trim()));

				if (!(strQuery.EndsWith("WHERE\n")))
					strQuery += "AND ";

				strQuery += "(" + String.Join(" OR ", strUpplýsingastig) + ")\n";
			}



			if (!String.IsNullOrEmpty(strLeitarorð) && strLeitarorð != "*") 
			{
				if (!(strQuery.EndsWith("WHERE\n")))
					strQuery += "AND ";

				// The same MATCH expression as the score column, now used as a filter so only rows
				// with a nonzero relevance remain.
				strQuery += String.Format("MATCH(auðkenni, heiti, heiti_skjalamyndara, saga_skjalanna, afhendingar_tilfærslur, yfirlit_innihald, fyrirsjáanlegar_viðbætur, innri_skipan, ytri_einkenni, hjálpargögn, tilvist_frumrita, tilvist_afrita, skyld_skjöl, útgáfuupplýsingar, athugasemdir, athugasemdir_skjalavarðar) AGAINST ('{0}' IN BOOLEAN MODE)\n", MySqlHelper.EscapeString(strLeitarorð));
			}

			if (!String.IsNullOrEmpty(strTímabil))
			{
				// Accepts "YYYY" as a lower bound only and "-YYYY" as an upper bound only. The
				// regexes ensure only digits are inserted, and every branch also excludes empty
				// tímabil values.
				if (

				    (Regex.IsMatch(strTímabil,   @"^\d\d\d\d$")) 
				    ||(Regex.IsMatch(strTímabil, @"^-\d\d\d\d$"))
				) {
					if (!(strQuery.EndsWith("WHERE\n")))
						strQuery += "AND ";
					// "1950" gives LEFT(tímabil,4) >= 1950, i.e. periods starting in 1950 or
					// later.
					if (strTímabil.Length == 4 ) 
					{
						strQuery += String.Format("(LEFT(tímabil,4) >= {0})" +
						                          "  And tímabil != ''", strTímabil);
					}
					// "-1950" loses its hyphen and gives RIGHT(tímabil,4) <= 1950. The shortened
					// value then fails the range pattern below, so only one bound is added.
					if (strTímabil.StartsWith("-")) 
					{
						strTímabil = strTímabil.Remove(0,1);
						strQuery += String.Format("(RIGHT(tímabil,4) <={0})" +
						                          "  And tímabil != ''", strTímabil);
					}
				}

				// "1900-1950" bounds both ends, as in leita. Inputs that match none of the three
				// patterns add no period filter at all.
				if (Regex.IsMatch(strTímabil, @"^\d\d\d\d-\d\d\d\d$"))
				{
				    if (!(strQuery.EndsWith("WHERE\n"))) strQuery += "AND ";
				    strQuery += String.Format("(LEFT(tímabil,4) >= {0} AND RIGHT(tímabil,4) <={1})" +
				                              "  And tímabil != ''",
				                              	strTímabil.Split('-')[0], strTímabil.Split('-')[1]);
				} 
			}
			if (!String.IsNullOrEmpty(strAfhendingarár))
			{
				if (!(strQuery.EndsWith("WHERE\n")))
					strQuery += "AND ";

				// The delivery year is matched the same way as in leita, inside the identifier
				// between hyphens or anywhere in afhendingar_tilfærslur.
				strQuery += String.Format("(INSTR(`auðkenni`, '-{0}-') > 0 OR INSTR(`afhendingar_tilfærslur`, '{0}') > 0)\n", öruggurStrengur(strAfhendingarár));
			}

			if (!String.IsNullOrEmpty(strRitskoðun))
			{
				if (!(strQuery.EndsWith("WHERE\n")))
					strQuery += "AND ";

				strQuery += String.Format("ritskoðun='{0}'\n", öruggurStrengur(strRitskoðun));
			}

			if (strQuery.EndsWith("WHERE\n"))
				strQuery = strQuery.Remove(strQuery.Length - 6);


			// Ranking by score is only possible when the score column was selected, which uses the
			// same keyword condition.
			if (!String.IsNullOrEmpty(strLeitarorð) && strLeitarorð != "*")
				strQuery += " order by score desc ";
			// page is the number of rows to skip and pagenum the row count. page 20 with pagenum
			// 10 returns rows 21 to 30 of the result, while pagenum 0 returns every row.
			if (pagenum != 0) // 0 þýðir að skila öllum niðurstöðum
			{
				strQuery = strQuery + "LIMIT " + page + ", " + pagenum;
			}
			
			// The query runs on connStrVef, and a detached copy of the first table is returned as
			// in leita.
			DataSet dsReturn = MySqlHelper.ExecuteDataset(Settings.Default.connStrVef, strQuery);
			dsReturn.Tables[0].TableName = "leitarniðurstaða";

			return dsReturn.Tables[0].Copy();
		}
	}
}
