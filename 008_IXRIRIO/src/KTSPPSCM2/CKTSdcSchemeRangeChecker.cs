using System;
using System.Collections.Generic;
using IXRIRIO.GenericSCM2;

/*
 * Zuständig für Reichweitenprüfung beim Schreiben
 * 
 */

namespace IXRIRIO.KTSPPSCM2 {
	/// <summary>
	/// A closed interval, so both start and end are inclusive. For example, the range 1 to 7 holds
	/// 7 addresses.
	/// </summary>
	class BlockRange {

		public BlockRange(int st, int en) {
			start = st; end = en;
		}

		public int start { get; }
		public int end { get; }

		public Boolean Contains(int elem) {
			return (elem >= start) && (elem <= end);
		}
		/// <summary>
		/// The span st to en counts as covered only if it lies fully inside the range. Partial
		/// overlaps return false.
		/// </summary>
		public Boolean Contains(int st, int en) {
			return (st >= start) && (en <= end);
		}
	}

	class Konstants {
		// die Compare-Methode von BlockRange
		public static int Compare(BlockRange x, BlockRange y) {
			// zuerst die start-Position vergleichen
			if (x.start != y.start)
				return (x.start - y.start);
			// dann den zweiten Parameter
			return (x.end - y.end);
		}
		// ein paar globale Datentypen die ausgefüllt und innerhalb der Tabellen vorhanden sein müssen
		public static List<BlockRange> HR_Blocks = new List<BlockRange> 
										{ new BlockRange(1, 7)      // für V5578_3 c2000 nicht da sollte aber richtig sein - vorher 9
										, new BlockRange(10, 43)    // Gerätemaske bleibt drin darf man aber nicht mehr setzen
										, new BlockRange(51, 60)    // Daten-ID + Soll-normal - mit c2025 raus

										// RaumSollwerte
										, new BlockRange(70, 86)            // RaumSollwerte block
										// HK SDHK_5578
										, new BlockRange(99, 127)           // 5578-HKS Block - alte SDHK-Blöcke raus
										
										// Programmbelegungsblöcke
										, new BlockRange(99, 129)           // QP-Block  - fester Block
										, new BlockRange(130, 142)          // SollStatus-Block - fester Block
										, new BlockRange(143, 156)          // Vergleichsprogrammbl. - fester Block

										// für PZK08-Beckerlogik
										, new BlockRange(160, 167)           // BeckerLogik-Block

										// für Temperatur-Wochenprogramme
										, new BlockRange(201, 215)          // WochenPGTag-Block

										// für WarmW-Anpassung
										, new BlockRange(250, 253)          // aktueller Rh-Referenzwert

										// für DCF-Uhr
										, new BlockRange(300, 320)          // Uhrzeit-Block

										// WarmW-Sanitär
										, new BlockRange(500, 513)            // windows: 500-513 HR-Block für Bereich Warmw-Sanitär

										// WZ/MSW_1889
										, new BlockRange(700, 712)            // HR-Block für Bereich MSW 1889

										// 5578-Allgemein
										, new BlockRange(900, 947)            // windows: 900-947 HR-Block für Bereich 5578-Allgemein
										, new BlockRange(1000, 1050)          // vorher auf 1000: windows: 1000-1009 HR-Block für Adressierung
										, new BlockRange(1052, 1072)          // c2025 raus
										, new BlockRange(1090, 1096)          // c2025 raus
										, new BlockRange(1100, 1105)          // vorher 1097 bis 1100: vorher 1096-1100 windows: 1097-1100 HR-Block für Adressierung

										// FeuchteReferenzWert

										// OdaZuluft

										// Heukse

										// MDBReglerAllgemein

										, new BlockRange(1200, 1250)            // ersetzt die vorhergehende Zeile : windows: 1200-1250 HR-Block für Bereich MDBReglerAllgemein; c2025 raus
										, new BlockRange(1252, 1272)            // c2025 raus kann mittlerweile denke mal weg weil die Gerätemaske > 127 hat
																				// 5578
										, new BlockRange(1400, 1450)            // ersetzt die vorhergehende Zeile : windows: 1400-1450 HR-Block für Bereich MDBReglerAllgemein; c2025 raus
										, new BlockRange(1452, 1472)            // c2025 raus kann mittlerweile denke mal weg weil die Gerätemaske > 127 hat

										// SielLuft
										, new BlockRange(1453, 1471)            // ab hier die Bereiche: Bereich Überwachungsmenü-Ein/Aus (Siellufttemperatur)
										, new BlockRange(1800, 1809)
										, new BlockRange(1810, 1813)
										, new BlockRange(1826, 1850)
										, new BlockRange(1852, 1871)

										// AußenKO
										, new BlockRange(1900, 1903)            // windows: 1900-1903 HR-Block für Bereich Überwachungsmenü-Ein/Aus (Außentemperatur)
										, new BlockRange(2000, 2003)            // nur bis 1903

										// RKA
										, new BlockRange(2200, 2204)            // vorher 2201-2204

										// ZirkulKO
										, new BlockRange(2400, 2403)            // windows: 2400-2403

										// KaBi
										, new BlockRange(3000, 3041)
										, new BlockRange(3042, 3083)
										, new BlockRange(3084, 3125)
										, new BlockRange(3126, 3167)
										, new BlockRange(3168, 3209)
										, new BlockRange(3210, 3251)
										, new BlockRange(3252, 3293)
										, new BlockRange(3294, 3335)
										, new BlockRange(3336, 3377)            //  windows  3000-3377                

										// RKD
										, new BlockRange(3500, 3549)            // windows: 3500-3549

										// VentHK
										, new BlockRange(4000, 6047)            // windows: 4000-6047

										// ZähMerk
										, new BlockRange(6100, 6101)            // c2040
										, new BlockRange(6102, 6199)          // vorher 6100-6120

										// SpüFro
										, new BlockRange(6200, 6204)
										, new BlockRange(6300, 6399)            // das soll vorher anscheind nicht da sein vorher 6300-6399 -- Fühlerdaten
										// KMR
										, new BlockRange(6400, 6433)            // windows: 6400-6433
										, new BlockRange(6470, 6488)            // windows: 6470-6488
										, new BlockRange(6490, 9999)            // windows: 6490-9999

										// WarmW-Zen
										, new BlockRange(10000, 10254)            // windows: 10000-10009
										, new BlockRange(10800, 10820)            // windows: 10800-10820

										// KzÜ
										, new BlockRange(11000, 11033)
										, new BlockRange(11000, 11021)            // der Bereich ist im C2032:  vorher 11000-11020
																				  // KzGNQ
										, new BlockRange(11100, 11150)            // vorher 11160 - ist im C2032:  vorher 11100-11149
										, new BlockRange(11152, 11172)            //  windows: 11150-11172
																				  // KzHeiz
										, new BlockRange(11200, 11250)            // vorher 11260 - ist im C2032:  BIN vorher 11200-11249
										, new BlockRange(11252, 11272)            // windows: 11250-11272
																				  // KzOru
										, new BlockRange(11300, 11350)            // vorher 11360  - windows: 11300-11350
										, new BlockRange(11352, 11372)            // windows: 11350-11372

										// Multisensor
										, new BlockRange(20000, 29999)            // windows: 20000-29999

										// IPSystem ab c2035
										, new BlockRange(50000, 53648)
										, new BlockRange(50000, 52624)            // c2040
										, new BlockRange(56000, 56100)
										, new BlockRange(56200, 56203)

										// XML-Teile - sind ab c2030 dazu gekommen
										, new BlockRange(60000, 62400) // besser so für die 5578 => x02F
										, new BlockRange(60000, 60019) // für MDB und Text - 
										, new BlockRange(60000, 60031) // für MDB und Text - aber für 5578_E_253 according to XML20.16

										// für SMW in den Parameter
										, new BlockRange(63000, 63249) // für MDB und Text
										, new BlockRange(63800, 63863)
										};

		// Schreibkoils 
		public static List<BlockRange> COIL_Blocks = new List<BlockRange>
										{ new BlockRange(1, 9)      // TimeoutAU 
										, new BlockRange(10, 21)    // core

										// Ferien und Feiertage aus c2033
										, new BlockRange(22, 23)    // Ferien und Feiertage
										, new BlockRange(24, 40)    // Ferien und Feiertage aber in den Bereich für AZ !

										// Koilsbelegung allgemein 57 - 172:
										, new BlockRange(57, 71)    //           Freie Programmbelegung innerhalb des      
										, new BlockRange(88, 114)   //           Zeiten-/Einschaltprogrammes
										, new BlockRange(116, 124)  //           Bereich für 6-stellige NR
										, new BlockRange(130, 152)  // alter Bereich gross 22 Koils  FREI     
										, new BlockRange(153, 172)  // wird aber nur verwendet werden !!!

										// 172 bis 255 :
										, new BlockRange(176, 215)     // steht hier drin - aber existiert nicht im c2033. Bereich zur Anzeige der MDB-Koil-Indizes

										// Belegung ab 222 für Tagesgänge
										, new BlockRange(222, 238)  //gehört aber jeweils zu GNQ_Koilbelegung
										, new BlockRange(245, 245)  //Tagebild buendeln fehlt im c2023 ????
										, new BlockRange(246, 299)  //Belegung ab 246 für Tagesgänge neu 5578c2031
										, new BlockRange(300, 309)  //Belegung ab 300 für MDB-Register- und Textbezeichnungen 

										// definierte FBH

										// Freiprogrammierung
										// Photovoltaik
										// Desinfektion
										// Koilsbelegung GNQ:
										, new BlockRange(322, 338)   // BackupregisterCoil eigentlich 221 - 238 
										, new BlockRange(400, 423)   // in AZ.xml und c2031.xml Datenpunkte Bit0-Bit 23 mischt die einzelnen Regler - 4-stellige 
										, new BlockRange(424, 447)   // in AZ.xml und c2031.xml Datenpunkte Bit0-Bit 23 mischt die einzelnen Regler - 6-stellige
										, new BlockRange(500, 523)   // in AZ.xml und c2031.xml Datenpunkte Bit0-Bit 23 mischt die einzelnen Regler - 4-stellige
										, new BlockRange(524, 547)  // in AZ.xml und c2031.xml Datenpunkte Bit0-Bit 23 mischt die einzelnen Regler - 6-stellige
										, new BlockRange(600, 623)   // in AZ.xml und c2031.xml Datenpunkte Bit0-Bit 23 mischt die einzelnen Regler - 4-stellige
										, new BlockRange(624, 647)  // in AZ.xml und c2031.xml Datenpunkte Bit0-Bit 23 mischt die einzelnen Regler - 6-stellige
										, new BlockRange(700, 723)   // in AZ.xml und c2031.xml Datenpunkte Bit0-Bit 23 mischt die einzelnen Regler - 4-stellige
										, new BlockRange(724, 747)  // in AZ.xml und c2031.xml Datenpunkte Bit0-Bit 23 mischt die einzelnen Regler - 6-stellige
										, new BlockRange(800, 823)   // in AZ.xml und c2031.xml Datenpunkte Bit0-Bit 23 mischt die einzelnen Regler - 4-stellige
										, new BlockRange(824, 847)  // in AZ.xml und c2031.xml Datenpunkte Bit0-Bit 23 mischt die einzelnen Regler - 6-stellige
										, new BlockRange(900, 923)   // in AZ.xml und c2031.xml Datenpunkte Bit0-Bit 23 mischt die einzelnen Regler - 4-stellige
										, new BlockRange(924, 947)  // in AZ.xml und c2031.xml Datenpunkte Bit0-Bit 23 mischt die einzelnen Regler - 6-stellige

										, new BlockRange(501, 528)  // 28 Copriel - didn't work

										, new BlockRange(998, 1010) //war nötig um 5521_2_001 beherrschen zu können Digitale Eingänge + Ausgänge
										, new BlockRange(1017, 1019) // Impulszähler
										, new BlockRange(1025, 1046) // 22
										, new BlockRange(1024, 1047)


										// MDBReglerAllgemein
										, new BlockRange(1200, 1209) // Reglerlaufzeiten in den c2032
										, new BlockRange(1212, 1213) // Speicherstatus + reset
										, new BlockRange(1217, 1219) // Fehlerstatus + reset
										, new BlockRange(1224, 1247)
										, new BlockRange(1224, 1238)

										, new BlockRange(1400, 1409) // 3 x AKTIVIERUNG, MELDUNG, AUSGABEFADENKREUZ
										, new BlockRange(1412, 1413) // Speicherstatus + reset
										, new BlockRange(1417, 1419) // Fehlerstatus + reset
										, new BlockRange(1424, 1438)
										, new BlockRange(1424, 1447) // nochwas


										// DIE Koils in den 1800s ?
										, new BlockRange(1800, 1812) // meine Sachen zum Test - von 5578_E_240


										, new BlockRange(1825, 1845) // der in c2033 erst definiert wurde so auch die Schaltuhr

										, new BlockRange(1824, 1847) // gesamt Bereich som auch die Schaltuhr

										//siel
										, new BlockRange(2100, 2123), new BlockRange(2124, 2147)

										//zul
										, new BlockRange(2200, 2223), new BlockRange(2224, 2247)

										//ko
										, new BlockRange(2300, 2323), new BlockRange(2324, 2347)

										//
										, new BlockRange(3100, 3123), new BlockRange(3124, 3147)
										, new BlockRange(3200, 3223), new BlockRange(3224, 3247)
										, new BlockRange(3300, 3323), new BlockRange(3324, 3347)

										//
										, new BlockRange(4000, 4017), new BlockRange(4100, 4123)  // für 4-Bit Belegung in 4000er-Block
										, new BlockRange(4200, 4211) // für 4-Bit Belegung in 4000er-Block

										// vorher - der fehlte uns hier
										, new BlockRange(4000, 4006), new BlockRange(4100, 4107)  //  für 3-Bit Belegung in 4000er-Block
										, new BlockRange(4200, 4203)

										// ZaehlerMerker 5578_ZM
										, new BlockRange(6000, 6008)

										//SpüFro 5578_ZM
										, new BlockRange(9026, 9027)
										, new BlockRange(9900, 9914)

										// IPSystem ab c2035
										, new BlockRange(56000, 56009)
										};

	}
	/*
	 * DataType wird von den Blöcken und den MDB-Werten gebraucht
	 * 
	 * der DataType im Zusammenhang mit MDB-Werten wird für den Bereich 903-905 gebraucht
	 * für 903 gibt es 14-Datentypen für 904 gibt es 250 und 905-gibt es 5
	 */
	public enum DataType {
		/// <summary>
		/// Values are not sequential. 17, 18 and 22 are derived by adding 16 to a base type, so the
		/// base values must not change.
		/// </summary>
		TypeUnknown = -1,

		ByteNoOffset = 0,
		Byte = 1,
		Int16Intel = 2,
		Int16IntelElement = 17,			// got via XML
		Int16IntelMDBReg = 6,
		Int16IntelMDBSollIst = 7,

		ByteTemp = 3, // leitet sich ab aus bit 4-7 des Registers 903
		ByteRoomRef = 4,// leitet sich ab aus Bit 0-7 des Registers 904
		ErrMsgCodeFrom2Reg = 5,// Ableitung von Bit 8-11 in Register 903

		DayOfYear = 10,

		Text = 15,
		ByteArray = 16,
		/// <summary>
		/// Equals 18, which is Int16Intel plus 16.
		/// </summary>
		ArrayOf12Bytes = (Int16Intel + 16),
		CoilByte = 19,
		BitsInByte = 20, // Bit 4-7 in HR 903 - analog Text
		ByteWMZ1ModeOrTariff = 21, // hauptsächlich in 902 bits 0-3
		/// <summary>
		/// Equals 22, which is Int16IntelMDBReg plus 16.
		/// </summary>
		Int16IntelMDBRegArray= (Int16IntelMDBReg + 16)

	};

}
