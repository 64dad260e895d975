namespace IXRIRIO.KTSPPSCM2 {
    // Alle Enums die sich durch die Benutzung durch mehrere Namespaces und Klassen nicht in der jeweiligen Klasse selber
    // Definieren lassen

    /*
     * diese Enums werden von dem Plugin in den Ixririo-Frame zur Verfügung gestellt
     */
    public enum MDBTYPE { HR = 0, COIL = 1 };



}
