/*
 * Named integer codes grouped by range: 0 for OK, 5000 to 5070, 5100 to 5102, 5200 to 5204, 6001
 * and 6002, 9999, and an EC_ group from 4000 to 4900. The class holds only static fields, so they
 * are read by name, as ErrorNumbers.OK, and nothing in it needs an instance.
 */
namespace ObdeRix.PelroFen.Response
{
    /// <summary>
    /// Abstract with a protected constructor, so it cannot be created directly; only a subclass can
    /// construct it.
    /// </summary>
    public abstract class ErrorNumbers
    {
        protected ErrorNumbers() {}

		/// <summary>
		/// These are static fields, not const, so their values are read at run time. They cannot
		/// serve as case labels in a switch, so a comparison must use if statements or a lookup
		/// instead.
		/// </summary>
		public static int OK = 0;
		/// <summary>
		/// Numbering has gaps, for example nothing between 5004 and 5009, so code that walks a
		/// range must not assume every value has a name.
		/// </summary>
		public static int AUTHENTIFIZIERUNG_FEHLGESCHLAGEN = 5000;
		public static int KEINE_BERECHTIGUNG = 5001;
		public static int HASH_UNGUELTIG = 5002;
		public static int PFLICHTFELD_NICHT_ANGEGEBEN = 5003;
		public static int AUFRUF_UNGUELTIG = 5004;
		public static int E_MAIL_UNGUELTIG = 5009;
		public static int SPRACHE_UNGUELTIG = 5010;
		public static int LAND_UNGUELTIG = 5011;
		public static int BRANCHE_UNGUELTIG = 5012;
		public static int SHOPSYSTEM_UNGUELTIG = 5013;
		public static int GESCHLECHT_UNGUELTIG = 5014;
		public static int PRODUKT_UNGUELTIG = 5015;
		public static int ORGANISATIONSTYP_UNGUELTIG = 5016;
		public static int HAENDLER_EXISTIERT_BEREITS = 5017;
		public static int PSP_UNGUELTIG = 5018;
		public static int KREDITKARTENTYP_UNGUELTIG = 5019;
		public static int MERCHANTID_UNGUELTIG = 5020;
		public static int PROJECTID_UNGUELTIG = 5021;
		public static int MERCHANTTXID_UNGUELTIG = 5022;
		public static int PURPOSE_UNGUELTIG = 5023;
		public static int BANKCODE_UNGUELTIG = 5024;
		public static int BANKACCOUNT_UNGUELTIG = 5025;
		public static int BIC_UNGUELTIG = 5026;
		public static int IBAN_UNGUELTIG = 5027;
		public static int MOBILE_UNGUELTIG = 5028;
		public static int PKN_UNGUELTIG = 5029;
		public static int AMOUNT_UNGUELTIG = 5030;
		public static int BANKLEITZAHL_ODER_BIC_NICHT_ANGEGEBEN = 5031;
		public static int MANDATESEQUENCE_UNGUELTIG = 5032;
		public static int CURRENCY_UNGUELTIG = 5033;
		public static int TRANSAKTION_NICHT_VORHANDEN = 5034;
		/// <summary>
		/// Codes 5035 to 5039 have no name. This block runs from 5040 to 5049, with a label code
		/// and a text code for each of five info slots.
		/// </summary>
		public static int INFO1LABEL_UNGUELTIG = 5040;
		public static int INFO1TEXT_UNGUELTIG = 5041;
		public static int INFO2LABEL_UNGUELTIG = 5042;
		public static int INFO2TEXT_UNGUELTIG = 5043;
		public static int INFO3LABEL_UNGUELTIG = 5044;
		public static int INFO3TEXT_UNGUELTIG = 5045;
		public static int INFO4LABEL_UNGUELTIG = 5046;
		public static int INFO4TEXT_UNGUELTIG = 5047;
		public static int INFO5LABEL_UNGUELTIG = 5048;
		public static int INFO5TEXT_UNGUELTIG = 5049;
		public static int RECURRING_UNGUELTIG = 5050;
		public static int MANDATEREFERENCE_UNGUELTIG = 5051;
		public static int MANDATESIGNEDON_UNGUELTIG = 5052;
		public static int MANDATE_RECEIVER_NAME_UNGUELTIG = 5053;
		public static int ISSUER_UNGUELTIG = 5054;
		public static int URLREDIRECT_UNGUELTIG = 5055;
		public static int URLNOTIFY_UNGUELTIG = 5056;
		public static int KEINE_WAEHRUNG_ODER_BETRAG_ANGEGEBEN = 5060;
		public static int VERWENDUNGSZWECK_UNGUELTIG = 5061;
		public static int ZAHLUNGSREFERENZ_UNGUELTIG = 5062;
		public static int FORMAT_UNGUELTIG = 5063;
		public static int AUFLOESUNG_UNGUELTIG = 5064;
		public static int FEHLER_BEIM_ERSTELLEN_DER_GRAFIK = 5065;
		public static int VERWENDUNGSZWECK_UND_ZAHLUNGSREFERENZ_ANGEGEBEN = 5066;
		public static int EMPFAENGER_IBAN_UNGUELTIG = 5067;
		public static int EMPFAENGER_BIC_UNGUELTIG = 5068;
		public static int VERWENDUNGSZWECK_CODE_UNGUELTIG = 5069;
		public static int EMPFAENGER_NAME_UNGUELTIG = 5070;
		/// <summary>
		/// A new block starts at 5100; the range 5071 to 5099 has no names.
		/// </summary>
		public static int FEHLER_BEIM_ZAHLUNGSABWICKLER = 5100;
		public static int VERBINDUNGSPROBLEM_ZUM_ZAHLUNGSABWICKLER = 5101;
		public static int PSEUDO_KARTENNUMMER_NICHT_VORHANDEN = 5102;
		public static int TRANSAKTION_NICHT_AKZEPTIERT = 5200;
		public static int GIROPAY_BANK_OFFLINE = 5201;
		public static int GIROPAY_BANK_DES_ABSENDERS_UNGUELTIG = 5202;
		public static int BANKVERBINDUNG_DES_ABSENDERS_AUF_BLACKLIST = 5203;
		public static int BANKVERBINDUNG_DES_ABSENDERS_UNGUELTIG = 5204;
		public static int BANK_UNBEKANNT = 6001; 
		public static int BANK_UNTERSTUETZT_KEIN_GIROPAY = 6002;
		public static int INTERNER_FEHLER = 9999;
		/// <summary>
		/// The EC_ fields are listed out of numeric order: 4500 comes before 4051, and 4020 to 4022
		/// appear last, so search by value, not by position.
		/// </summary>
		public static int EC_TRANSAKTION_ERFOLGREICH = 4000;
		public static int EC_GIROPAY_BANK_OFFLINE = 4001;
		/// <summary>
		/// Some EC_ names contain non-ASCII letters such as Ü and Ä, which C# allows in
		/// identifiers. Callers must spell them exactly, and the file needs an encoding that keeps
		/// these letters.
		/// </summary>
		public static int EC_ONLINE_BANKING_ZUGANG_UNGÜLTIG = 4002;
		public static int EC_ZAHLUNGSAUSGANG_UNBEKANNT = 4500;
		public static int EC_KONTOVERBINDUNG_UNGUELTIG = 4051;
		public static int EC_AUSGABELAND_DER_KARTE_NICHT_GUELTIG_ODER_UNBEKANNT = 4101;
		public static int EC_3D_SECURE_AUTORISIERUNG_FEHLGESCHLAGEN = 4102;
		public static int EC_GUELTIGKEITSDATUM_DER_KARTE_ÜBERSCHRITTEN = 4103;
		public static int EC_KREDITKARTENTYP_UNGUELTIG_ODER_UNBEKANNT = 4104;
		public static int EC_KARTE_EINGESCHRAENKT_NUTZBAR = 4105;
		public static int EC_PSEUDO_KARTENNUMMER_UNGUELTIG = 4106;
		public static int EC_KARTE_GESTOHLEN_VERDAECHTIG_ODER_ZUM_EINZIEHEN_MARKIERT = 4107;
		public static int EC_PAYPAL_TOKEN_UNGUELTIG = 4151;
		public static int EC_NACHBEARBEITUNG_BEI_PAYPAL_NOTWENDIG = 4152;
		public static int EC_ZAHLUNGSMETHODE_BEI_PAYPAL_AENDERN = 4153;
		public static int EC_PAYPAL_ZAHLUNG_NICHT_ABGESCHLOSSEN = 4154;
		public static int EC_TIMEOUT_KEINE_BENUTZEREINGABE = 4501;
		public static int EC_ABBRUCH_DURCH_BENUTZER = 4502;
		public static int EC_DOPPELTE_TRANSAKTION = 4503;
		public static int EC_MANIPULATIONSVERDACHT_ODER_ZAHLUNGSMITTEL_TEMPORÄR_GESPERRT = 4504;
		public static int EC_ZAHLUNGSMITTEL_GESPERRT_ODER_ABGELEHNT = 4505;
		public static int EC_TRANSAKTION_NICHT_ERFOLGREICH = 4900;
		public static int EC_ALTERSVERIFIKATION_ERFOLGREICH = 4020;
		public static int EC_ALTERSVERIFIKATION_NICHT_DURCHFUEHRBAR = 4021;
		public static int EC_ALTERSVERIFIKATION_NICHT_ERFOLGREICH = 4022;
		/// <summary>
		/// These three reuse 4020, 4021 and 4022 from the three fields above, so mapping one of
		/// these values back to a name gives two matches. A Dictionary keyed by value would throw
		/// on the duplicate key when both are added.
		/// </summary>
		public static int EC_KONTOVERIFIKATION_POSITIV = 4020;
		public static int EC_KONTOVERIFIKATION_NICHT_DURCHFÜHRBAR = 4021;
		public static int EC_KONTOVERIFIKATION_NEGATIV = 4022;

    }
}
