/*
 * Holds, in static state shared across the process, the paths of nine CSV report files written at
 * the end of anonymisation. Every path stays an empty string until InitialiserRapports runs. That
 * method builds each path by appending a fixed file name to Rep.Log. Code that reads the
 * properties should therefore run after it.
 */
namespace Quatevia.Pmsi.LamdaHad.Metier.Rapport
{
    /// <summary>
    /// Rapports d'anonymisation en fin de traitement
    /// </summary>
    public class Rapports
    {
        /// <summary>
        /// Every backing field starts as string.Empty, so reading a property before initialisation
        /// yields an empty path rather than null.
        /// </summary>
        private static string _ficRapportFinal = string.Empty;
        private static string _ficRapportRpssNouveaux = string.Empty;
        private static string _ficRapportRpssModifies = string.Empty;
        private static string _ficRapportRpssSupprimes = string.Empty;
        private static string _ficRapportAnoHospModifies = string.Empty;
        private static string _ficRapportMedNouveaux = string.Empty;
        private static string _ficRapportMedModifies = string.Empty;
        private static string _ficRapportMedSupprimes = string.Empty;
        private static string _ficRapportRpssAnnuleRemplace = string.Empty;

        /// <summary>
        /// The properties are plain pass-throughs. A caller can overwrite any single path after
        /// initialisation, and a later call to InitialiserRapports resets it.
        /// </summary>
        public static string FicRapportFinal
        {

            get { return _ficRapportFinal; }
            set { _ficRapportFinal = value; }
        }

        public static string FicRapportMedNouveaux
        {

            get { return _ficRapportMedNouveaux; }
            set { _ficRapportMedNouveaux = value; }
        }

        public static string FicRapportMedModifies
        {

            get { return _ficRapportMedModifies; }
            set { _ficRapportMedModifies = value; }
        }

        public static string FicRapportMedSupprimes
        {

            get { return _ficRapportMedSupprimes; }
            set { _ficRapportMedSupprimes = value; }
        }

        public static string FicRapportRpssNouveaux
        {

            get { return _ficRapportRpssNouveaux; }
            set { _ficRapportRpssNouveaux = value; }
        }

        public static string FicRapportRpssModifies
        {

            get { return _ficRapportRpssModifies; }
            set { _ficRapportRpssModifies = value; }
        }

        public static string FicRapportRpssSupprimes
        {

            get { return _ficRapportRpssSupprimes; }
            set { _ficRapportRpssSupprimes = value; }
        }

        public static string FicRapportRpssAnnuleRemplace
        {

            get { return _ficRapportRpssAnnuleRemplace; }
            set { _ficRapportRpssAnnuleRemplace = value; }
        }

        public static string FicRapportAnoHospModifies
        {

            get { return _ficRapportAnoHospModifies; }
            set { _ficRapportAnoHospModifies = value; }
        }

        /// <summary>
        /// Assigns all nine paths in one pass and always returns true, because nothing here can
        /// fail short of an exception from reading Rep.Log. Calling it again recomputes every path
        /// from the current Rep.Log value.
        /// </summary>
        public static bool InitialiserRapports()
        {
            // Plain concatenation with no separator added, so Rep.Log must already end with one.
            // For example, "logs/" gives "logs/Rapport final.csv", while "logs" would give
            // "logsRapport final.csv".
            Rapports.FicRapportFinal = Rep.Log + "Rapport final.csv";
            Rapports.FicRapportRpssNouveaux = Rep.Log + "Rapport RPSS nouveaux.csv";
            Rapports.FicRapportRpssAnnuleRemplace = Rep.Log + "Rapport RPSS remplacés et annulés.csv";
            Rapports.FicRapportRpssModifies = Rep.Log + "Rapport RPSS modifiés.csv";
            Rapports.FicRapportRpssSupprimes = Rep.Log + "Rapport RPSS supprimés.csv";
            Rapports.FicRapportAnoHospModifies = Rep.Log + "Rapport anonymisation FINESS.csv";
            Rapports.FicRapportMedNouveaux = Rep.Log + "Rapport médecins nouveaux.csv";
            Rapports.FicRapportMedModifies = Rep.Log + "Rapport médecins modifiés.csv";
            Rapports.FicRapportMedSupprimes = Rep.Log + "Rapport médecins supprimés.csv";
            return true;
        }

    }
}
