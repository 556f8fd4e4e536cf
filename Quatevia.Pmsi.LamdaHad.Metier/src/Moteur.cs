/*
 * Runs the whole processing once. Settings and per-run state live in static fields, and the file
 * paths are properties recomputed at each read from Rep, so they follow Rep.RepTravail and the
 * current directory. LancerTraitement resets the work folders and extracts the previous
 * transmission into Wks/In and Wks/Out. It then picks the newest RPS input pair, builds the
 * comparison indexes, applies the 5 % check and writes the before/after exports under Wks/Export.
 * A failing step ends in TraitementErrone, while the 5 % stop ends in Suivi.InterrompreProgression
 * instead.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;
using Quatevia.Pmsi.LamdaHad.Donnees;
using Quatevia.Pmsi.LamdaHad.Metier.Archive;
using Quatevia.Pmsi.LamdaHad.Metier.Controle;
using Quatevia.Pmsi.LamdaHad.Metier.Export;
using Quatevia.Pmsi.LamdaHad.Metier.Rapport;
using Quatevia.Pmsi.LamdaHad.Metier.Versionnalisation;
using Quatevia.Pmsi.Utils;

namespace Quatevia.Pmsi.LamdaHad.Metier
{
    /// <summary>
    /// Moteur du traitement : réglages de la transmission, fichiers et enchaînement des étapes
    /// listées dans Etapes.
    /// </summary>
    public class Moteur
    {
        // Réglages, renseignés au démarrage
        public static string ChaineNoFiness = string.Empty;
        public static string ChaineAnnee = string.Empty;
        public static string ChainePeriode = string.Empty;
        public static string ChaineSignatureArchiveEpmsiRecherche = string.Empty;
        public static string DossierSauvegardeRecherche = string.Empty;
        /// <summary>
        /// FINESS exemptés de la règle des 5 % ; null si aucun.
        /// </summary>
        public static string[] Finness5;

        // État du traitement
        public static string ChaineNomFichierSauvegardeRecherche = string.Empty;
        /// <summary>
        /// LancerTraitement reads this right after ModificationRPSS.ControleNbModificationsRpss.
        /// When it is true, the run stops before the new/modified indexes are built.
        /// </summary>
        public static bool BooleenNbRPSSModifSup5Pourcent;
        /// <summary>
        /// Set from the work database just before export generation. comparerMED is the table that
        /// RequeteEHPABefore reads.
        /// </summary>
        public static bool BooleenTableMedComparaisonExiste;
        /// <summary>
        /// Seconds since system start, taken in InitialisationMoteur; TickCount is in milliseconds.
        /// </summary>
        public static int EntierTempsCalcule;
        public static int CompteurReindexationRapss;

        // Fichiers de l'archive (transmission précédente)
        public static string RepArchiveIn { get { return Rep.Wks + "In" + Path.DirectorySeparatorChar; } }
        /// <summary>
        /// Dossier.SupprimeFichiers(Rep.Wks) removes only files, so these subfolders and their
        /// contents survive the reset in InitialisationMoteur.
        /// </summary>
        public static string RepArchiveOut { get { return Rep.Wks + "Out" + Path.DirectorySeparatorChar; } }
        public static string FichierRapssArchive { get { return RepArchiveIn + "RAPSS.txt"; } }
        public static string FichierStaArchive { get { return RepArchiveIn + "STA.txt"; } }
        public static string FichierLegArchive { get { return RepArchiveIn + "LEG.txt"; } }
        public static string FichierAnoArchive { get { return RepArchiveIn + "ANO.txt"; } }
        public static string FichierMedArchive { get { return RepArchiveIn + "MED.txt"; } }
        public static string FichierEhpaArchive { get { return RepArchiveIn + "EHPA.txt"; } }

        // Fichiers de l'interface (nouvelle transmission) : le RAPSS est le RPS*.txtout retenu
        public static string FichierRapssInterface = string.Empty;
        /// <summary>
        /// Resolved against the process current directory at each read, unlike the Wks paths, which
        /// follow Rep.RepTravail.
        /// </summary>
        public static string FichierStaInterface { get { return Path.Combine(Rep.Courant, "STA.txt"); } }
        public static string FichierLegInterface { get { return Path.Combine(Rep.Courant, "LEG.txt"); } }
        public static string FichierAnoInterface { get { return Path.Combine(Rep.Courant, "ANO.txt"); } }
        public static string FichierMedInterfaceAnonymise { get { return Path.Combine(Rep.Courant, "MED.txt"); } }

        // Fichiers produits
        public static string RepExport { get { return Rep.Wks + "Export" + Path.DirectorySeparatorChar; } }
        /// <summary>
        /// InitialisationMoteur deletes every file in this folder at the start of each run, so no
        /// export from an earlier run is carried into a new one.
        /// </summary>
        public static string FichierRapssBefore { get { return RepExport + "RAPSS_before.txt"; } }
        public static string FichierRapssAfter { get { return RepExport + "RAPSS_after.txt"; } }
        public static string FichierStaBefore { get { return RepExport + "STA_before.txt"; } }
        public static string FichierStaAfter { get { return RepExport + "STA_after.txt"; } }
        public static string FichierLegBefore { get { return RepExport + "LEG_before.txt"; } }
        public static string FichierLegAfter { get { return RepExport + "LEG_after.txt"; } }
        public static string FichierAnoBefore { get { return RepExport + "ANO_before.txt"; } }
        public static string FichierAnoAfter { get { return RepExport + "ANO_after.txt"; } }
        public static string FichierMedBefore { get { return RepExport + "MED_before.txt"; } }
        public static string FichierMedAfter { get { return RepExport + "MED_after.txt"; } }
        public static string FichierEhpaBefore { get { return RepExport + "EHPA_before.txt"; } }
        public static string FichierEhpaAfter { get { return RepExport + "EHPA_after.txt"; } }
        public static string FichierRapssIndexBefore { get { return RepExport + "RAPSS_INDEX_before.txt"; } }
        public static string FichierRapssIndexAfter { get { return RepExport + "RAPSS_INDEX_after.txt"; } }
        public static string FichierLamdaModif { get { return RepExport + "LAMDAHAD.Modif"; } }
        public static string FichierLamdaModifLog { get { return RepExport + "LAMDAHAD.Modif.log"; } }

        /// <summary>
        /// Lance le traitement ; Suivi doit avoir reçu sa ProgressBar et son Label. Chaque étape
        /// se termine par Suivi.Renseigne ; une étape en échec a déjà montré son message.
        /// </summary>
        /// <returns>vrai si le traitement est allé à son terme</returns>
        public static bool LancerTraitement()
        {
            // Any exception from a step lands in the catch below, which shows its message and ends
            // the run as failed.
            try
            {
                InitialisationMoteur();
                Suivi.Renseigne((int)Etapes.LamdaHad.InitialisationMoteur, Etapes.Traitement.InitialisationMoteur);

                // Computed before the archive is touched, and used only in the final summary
                // message.
                string sommeControleCnam = ControleCnam.CalcCtlCNAM();
                // Extracts the saved transmission whose signature matches the setting: its
                // archived files go into In and its PAPRICA files into Out.
                if (!RecupArchive.RecuperationArchive(RepArchiveIn, RepArchiveOut))
                    return TraitementErrone();
                Suivi.Renseigne((int)Etapes.LamdaHad.GestionSignature, Etapes.Traitement.GestionSignature);

                FileInfo fichierIn;
                FileInfo fichierOut;
                // The || short-circuits, so the coherence check runs only when a .txtin/.txtout
                // pair was found and both out parameters are set.
                if (!RecupArchive.RecuperationEntreePAPRICA(out fichierIn, out fichierOut)
                    || !RecupArchive.VerifCoherenceEntreePAPRICA(fichierIn, fichierOut))
                    return TraitementErrone();
                // The retained .txtout becomes the new RAPSS, but only after the pair has passed
                // the coherence check.
                FichierRapssInterface = fichierOut.FullName;
                Suivi.Renseigne((int)Etapes.LamdaHad.PreTraitement, Etapes.Traitement.PreTraitement);

                // The indexes are built in this order, and the chain stops at the first step that
                // returns false.
                if (!Indexation.CreationIndexTraRapssArchiveComp() || !Indexation.CreationIndexTraRapssInterfaceComp()
                    || !Indexation.CreationIndexHospPmsiArchive() || !Indexation.CreationIndexHospPmsiInterface()
                    || !Indexation.CreationIndexComparaisonRsa() || !Indexation.CreationIndexComparaisonAnoHosp()
                    || !Indexation.CreationIndexAnoHospModifies())
                    return TraitementErrone();
                Suivi.Renseigne((int)Etapes.LamdaHad.RechercheDifferenceImportFichiers, Etapes.Traitement.ImportFicComp);

                // Le résultat du contrôle se lit dans BooleenNbRPSSModifSup5Pourcent
                ModificationRPSS.ControleNbModificationsRpss();
                // This stop skips TraitementErrone. The user gets the warning box,
                // Suivi.InterrompreProgression is called and the method returns false.
                if (BooleenNbRPSSModifSup5Pourcent)
                {
                    MessageBox.Show("Plus de 5 % des RPSS de l'archive ont été modifiés : le traitement est interrompu.",
                        "Contrôle des modifications", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Suivi.InterrompreProgression();
                    return false;
                }
                // The new/modified searches run only once the 5 % check has passed.
                if (!Indexation.CreationIndexRechNveauxModif() || !Indexation.CreationIndexRechNveauxModifAdminSej())
                    return TraitementErrone();
                Suivi.Renseigne((int)Etapes.LamdaHad.TablesIntermediaires, Etapes.Traitement.TablesIntermedaires);

                BooleenTableMedComparaisonExiste = TableExiste("comparerMED");
                if (!CreerFichiersExport.Generer())
                    return TraitementErrone();
                Suivi.Renseigne((int)Etapes.LamdaHad.GenerationFichiersExport, Etapes.Traitement.GenerationFichiersExportEtRapport);

                // InitialisationMoteur called Compteurs.InitCompteurs before any step ran.
                Suivi.TraitementFini(String.Format("Traitement terminé. RPSS archivés : {0} ; RPSS différents : {1} ; RPSS annulés ou remplacés : {2} ; somme de contrôle CNAM : {3}",
                    Compteurs.NbRpssArchive, Compteurs.NbRpssDifferents, Compteurs.NbRpssAnnuleRemplace, sommeControleCnam));
                return true;
            }
            catch (Exception e)
            {
                // Shows the exception's message, then ends the run as failed, the same way as a
                // step that returns false.
                MessageBox.Show(e.Message, "Erreur", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return TraitementErrone();
            }
        }

        /// <summary>
        /// Prépare les dossiers de travail, vide ce qu'un traitement précédent y a laissé et remet
        /// compteurs, rapports et suivi à zéro.
        /// </summary>
        private static void InitialisationMoteur()
        {
            EntierTempsCalcule = Environment.TickCount / 1000;
            // The folders are created before their files are deleted, because Directory.GetFiles
            // inside SupprimeFichiers throws on a missing folder.
            Directory.CreateDirectory(Rep.Wks);
            // Log is created but never emptied, so Suivi.txt (Fic.FichierSuivi) is not deleted
            // here.
            Directory.CreateDirectory(Rep.Log);
            Directory.CreateDirectory(RepExport);
            Dossier.SupprimeFichiers(Rep.Wks);
            Dossier.SupprimeFichiers(RepExport);
            // Counters, reports and tracking are reset only after the folder work, so a failure
            // while preparing the folders leaves them as the previous run left them.
            Compteurs.InitCompteurs();
            Rapports.InitialiserRapports();
            Suivi.Init();
        }

        /// <summary>
        /// Common failure exit. It marks the tracking as failed and gives the false that
        /// LancerTraitement returns.
        /// </summary>
        private static bool TraitementErrone()
        {
            Suivi.TraitementErrone();
            return false;
        }

        /// <summary>
        /// Vrai si la base de travail contient la table nommée.
        /// </summary>
        private static bool TableExiste(string nomTable)
        {
            // Opens its own connection to paramSQLite.baseSQLite. The using block closes it even
            // when the query throws.
            using (SQLiteConnection cn = new SQLiteConnection(StringsLamdaHad.ConnectBegin + paramSQLite.baseSQLite + StringsLamdaHad.ConnectSQLiteEnd))
            {
                cn.Open();
                SQLiteCommand sql = cn.CreateCommand();
                // sqlite_master lists the database schema. The table name is passed as a parameter
                // rather than pasted into the SQL.
                sql.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @nom";
                sql.Parameters.AddWithValue("@nom", nomTable);
                // COUNT(*) comes back as a 64-bit integer and is converted here. Any matching row
                // means the table exists.
                return Convert.ToInt32(sql.ExecuteScalar()) > 0;
            }
        }
    }
}
