namespace Quatevia.Pmsi.LamdaHad.Metier
{
    /// <summary>
    /// Constantes et requêtes de l'export des corrections (CreerFichiersExport). Les clés sont
    /// comparées en texte aux tranches de largeur fixe des fichiers. Types de séquence de la table
    /// RS : C, R ou V = remplacée ou annulée ; A = à ajouter.
    /// </summary>
    internal static class StringsLamdaHad
    {
        // Connexion : ConnectBegin + paramSQLite.baseSQLite + ConnectSQLiteEnd
        public const string ConnectBegin = "Data Source=";
        public const string ConnectSQLiteEnd = ";Version=3;Compress=True;";

        // Fichiers intermédiaires de Rep.Wks, triés ensuite vers les fichiers after
        public const string RapssBefore = "RAPSS_a_trier.txt";
        public const string StaBefore = "STA_a_trier.txt";
        public const string LegBefore = "LEG_a_trier.txt";
        public const string AnoBefore = "ANO_a_trier.txt";
        public const string FicTrieMedAfter = "MED_trie.txt";

        private const string TypesRemplaceAnnule = "TypeModif IN ('C','R','V')";

        // 0 nouveau numéro ; 1 identifiant (RAPSS position 21) ; 2, 3 champs des positions 62 et
        // 112 ; une ligne par séquence C/R/V dans l'ordre du fichier. Se termine sur son FROM (alias
        // rs1) pour que les jointures de GenererLeg* puissent suivre.
        public const string RequeteRSBefore = "SELECT rs1.NouveauNumero, rs1.Identifiant, rs1.Champ62, rs1.Champ112 FROM (SELECT * FROM RS WHERE " + TypesRemplaceAnnule + " ORDER BY NumeroOrdre) rs1 ";
        // Mêmes colonnes pour les séquences à ajouter ; la colonne 0 est, sur chaque ligne, la base
        // de réindexation (le plus grand nouveau numéro attribué).
        public const string RequeteRSListeAAjouter = "SELECT (SELECT MAX(NouveauNumero) FROM RS WHERE " + TypesRemplaceAnnule + "), rs1.Identifiant, rs1.Champ62, rs1.Champ112 FROM (SELECT * FROM RS WHERE TypeModif = 'A' ORDER BY NumeroOrdre) rs1 ";

        // 0 nouveau numéro ; 1 identifiant (ANO position 59) ; suivies de GroupByANOBefore
        public const string RequeteANOBefore = "SELECT MAX(NouveauNumero), Identifiant FROM RS WHERE " + TypesRemplaceAnnule;
        public const string RequeteANOListeAAjouter = "SELECT MAX(NouveauNumero), Identifiant FROM RS WHERE TypeModif = 'A'";
        public const string GroupByANOBefore = " GROUP BY Identifiant ORDER BY MIN(NumeroOrdre)";

        // 0 identifiant (MED position 17) du nouveau fichier MED ; 1 son nouveau numéro ; une fois chacun
        public const string RequeteEHPABefore = "SELECT Identifiant, MAX(NouveauNumero) FROM comparerMED GROUP BY Identifiant";
        // Idem pour le fichier MED archivé, séjours C/R/V
        public const string RequeteEHPAAncienIPP = "SELECT Identifiant, MAX(NouveauNumero) FROM RS WHERE " + TypesRemplaceAnnule + " GROUP BY Identifiant";
        // 0 clé de 13 caractères (identifiant + champ 62 + champ 112) de chaque séquence C/R/V, une fois
        public const string RequeteHashTableRSBefore = "SELECT Identifiant || Champ62 || Champ112, MAX(NouveauNumero) FROM RS WHERE " + TypesRemplaceAnnule + " GROUP BY Identifiant, Champ62, Champ112";
        // 0 chaque identifiant à ajouter, une fois, dans l'ordre
        public const string RequeteHashTableRSAAjouter = "SELECT Identifiant FROM RS WHERE TypeModif = 'A' GROUP BY Identifiant ORDER BY MIN(NumeroOrdre)";

        // Les six champs du RAPSS INDEX : 0 nouveau numéro (10), 1 identifiant (20), 2 numéro (10),
        // 3 rang (2), 4 séquence (3), 5 libellé
        public const string RequeteRSIndex = "SELECT NouveauNumero, Identifiant, IndexNumero, IndexRang, IndexSequence, IndexLibelle FROM RS WHERE " + TypesRemplaceAnnule;
        public const string OrderByRSINdex = " ORDER BY NouveauNumero, NumeroOrdre";
        public const string RequeteRSBeforeIndex = RequeteRSIndex;
        public const string GroupByRSIndex = " GROUP BY NouveauNumero, Identifiant, IndexNumero, IndexRang, IndexSequence ORDER BY MIN(NumeroOrdre)";
        // Champs 1 à 5 des séquences à ajouter, les lignes d'un même identifiant ensemble
        public const string RequeteRSBeforeIndexListeAAjouter = "SELECT NouveauNumero, Identifiant, IndexNumero, IndexRang, IndexSequence, IndexLibelle FROM RS r WHERE TypeModif = 'A' ORDER BY (SELECT MIN(NumeroOrdre) FROM RS r2 WHERE r2.TypeModif = 'A' AND r2.Identifiant = r.Identifiant), NumeroOrdre";

        // 0 nouveau numéro ; 1 identifiant et 2 numéro d'ordre (journalisés seulement) ; 3 racine DOR
        // (4) ; 4 séquence DOR (4) ; 5 type d'opération ; 6 numéro d'opération
        public const string RequeteLamdaHadModif = "SELECT NouveauNumero, Identifiant, NumeroOrdre, Champ62, Champ112, TypeModif, NumeroOperation FROM RS WHERE " + TypesRemplaceAnnule;
        public const string RequeteLamdaHadModif_OrderBy = " ORDER BY NouveauNumero, NumeroOrdre";

        // Mise en forme des fichiers
        public const string Separator = ";";
        public const string EnteteRapssIndex = "NUMERO;IDENTIFIANT;NUMERO_INDEX;RANG;SEQUENCE;LIBELLE";
        public const string NoFinessExtensionEPMSI = Separator;
        public const string RacineDOR = Separator;
        public const string NoSeqDOR = Separator;
        public const string TypOpDOR = Separator;
        public const string NumOpDOR = Separator;

        // Messages
        public const string TitreErreur = "Erreur";
        public const string MsgErreurExceptionDetectee = " Exception détectée :";
        public const string MsgErreurCreerRSAfter = "Création des fichiers RAPSS et STA after impossible.";
        public const string MsgErreurCreerLEGAfter = "Création du fichier LEG after impossible.";
        public const string MsgErreurCreerANOAfter = "Création du fichier ANO after impossible.";
        public const string MsgErreurCreerEHPAAfter = "Création du fichier EHPA after impossible.";
        public const string MsgErreurCreerMEDAfter = "Création du fichier MED after impossible.";
        public const string MsgErreurCreerIndexRSAfter = "Création du fichier RAPSS INDEX after impossible.";
        public const string MsgErreurCreerRSBefore = "Création des fichiers RAPSS et STA before impossible.";
        public const string MsgErreurCreerLEGBefore = "Création du fichier LEG before impossible.";
        public const string MsgErreurCreerANOBefore = "Création du fichier ANO before impossible.";
        public const string MsgErreurCreerEHPABefore = "Création du fichier EHPA before impossible.";
        public const string MsgErreurCreerMEDBefore = "Création du fichier MED before impossible.";
        public const string MsgErreurCreerIndexRSBefore = "Création du fichier RAPSS INDEX before impossible.";
        public const string MsgErreurExportLamdaHadModif = "Création du fichier LAMDAHAD.Modif impossible.";
        public const string MsgErreurTri = "Tri du fichier impossible : ";
    }
}
