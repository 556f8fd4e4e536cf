/*
 * Holds the names and numbers of the processing steps. Traitement builds twelve step titles, each
 * prefixed with entete. That count equals Suivi.NbEtapes, which is the progress bar maximum. The
 * LamdaHad enum numbers eleven steps from 1 to 11.
 */
namespace Quatevia.Pmsi.LamdaHad.Metier
{
    class Etapes
    {
        public class Traitement
        {
            /// <summary>
            /// Static field initializers run in textual order, so entete must stay declared first.
            /// If it were moved below, the titles would be built while it is still null and would
            /// lose their prefix.
            /// </summary>
            public static string entete = euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(18308);
            public static string InitialisationMoteur = entete + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(18334);
            public static string GestionSignature = entete + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(18438);
            public static string PreTraitement = entete + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(18506);
            public static string TraitementAnonymisation = entete + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(18586);
            public static string GenerationFichiersComparaison = entete + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(18694);
            public static string Import = entete + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(18774);
            public static string ImportFicComp = entete + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(18846);
            public static string TablesIntermedaires = entete + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(18918);
            public static string TablesExport = entete + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(19018);
            public static string GenerationFichiersExportEtRapport = entete + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(19078);
            public static string SauvegardeExport = entete + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(19174);
            public static string GenerationRapports = entete + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(19282);
        }

        public enum LamdaHad
        {
            /// <summary>
            /// Numbering starts at 1, so default(LamdaHad), which is 0, matches no named step.
            /// </summary>
            InitialisationMoteur = 1,
            GestionSignature = 2,
            PreTraitement = 3,
            TraitementAnonymisation = 4,
            RechercheDifferenceGenerationFichiers = 5,
            RechercheDifferenceImportFichiers = 6,
            TablesIntermediaires = 7,
            TablesExport = 8,
            GenerationFichiersRapport = 9,
            GenerationFichiersExport = 10,
            SauvegardeExport = 11
        }

    }
}
