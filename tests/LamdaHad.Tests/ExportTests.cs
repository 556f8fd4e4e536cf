/*
 * Drives the export stage on the shared data set from Jeu. Each test gets a fresh folder and work
 * database, the archived and new transmission files, and zeroed counters. It then calls
 * CreerFichiersExport.Generer and compares each written file line by line with fixed-width lines
 * built by the same Jeu helpers. Other tests cover a missing MED comparison table, a missing
 * archive file and the 5 % modification check, which reads the archive count from traitemenRapss.
 */
using System.IO;
using Quatevia.Pmsi.LamdaHad.Metier;
using Quatevia.Pmsi.LamdaHad.Metier.Controle;
using Quatevia.Pmsi.LamdaHad.Metier.Export;
using Xunit;
using static LamdaHad.Tests.Jeu;

namespace LamdaHad.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// Order matters: Preparer sets the folder and database paths that CreerBase and the
        /// writers use, and counters are zeroed so NbRpssAnnuleRemplace counts only this run.
        /// tableMed sets the flag that decides whether MED files are written at all.
        /// </summary>
        private static void PreparerExport(bool tableMed)
        {
            Preparer();
            CreerBase(true);
            Directory.CreateDirectory(Moteur.RepExport);
            EcrireArchive(Moteur.RepArchiveIn);
            EcrireInterface();
            Compteurs.InitCompteurs();
            Moteur.BooleenTableMedComparaisonExiste = tableMed;
        }

        [Fact]
        public void Generer_ecrit_les_fichiers_before_after_index_et_modif()
        {
            PreparerExport(true);

            // The titles of any boxes closed during the call become the assertion message, so a
            // failure shows which boxes appeared.
            using (FermeBoites boites = new FermeBoites())
                Assert.True(CreerFichiersExport.Generer(), string.Join(", ", boites.Titres));

            // after : nouvelles lignes de l'interface, renumérotées et triées (00015, sans nouveau numéro, n'est pas écrit)
            Assert.Equal(new[] { Rapss("00001", "A001", "B001"), Rapss("00002", "A002", "B002"), Rapss("00002", "A003", "B003") }, File.ReadAllLines(Moteur.FichierRapssAfter));
            Assert.Equal(new[] { Sta("00001", "A001"), Sta("00002", "A002"), Sta("00002", "A003") }, File.ReadAllLines(Moteur.FichierStaAfter));
            Assert.Equal(new[] { Leg("00001", "A001", "B001"), Leg("00002", "A002", "B002"), Leg("00002", "A003", "B003") }, File.ReadAllLines(Moteur.FichierLegAfter));
            Assert.Equal(new[] { Ano("00001"), Ano("00002") }, File.ReadAllLines(Moteur.FichierAnoAfter));
            // MED numbers come from comparerMED: 00011→1, 00012→2, 00013→4. 00015 has no entry
            // there, so its line is absent.
            Assert.Equal(new[] { Med("00001", "A001", "B001"), Med("00002", "A002", "B002"), Med("00004", "A005", "B005") }, File.ReadAllLines(Moteur.FichierMedAfter));
            Assert.Equal(new[] { "EHPA 1" }, File.ReadAllLines(Moteur.FichierEhpaAfter));
            // The header comes first. Each row then holds the new number padded to ten digits,
            // followed by values taken from the matching RS rows of the base.
            Assert.Equal(new[] { StringsLamdaHad.EnteteRapssIndex,
                "0000000001;00000000000000000011;0000000011;01;001;SEJOUR 11",
                "0000000002;00000000000000000012;0000000012;01;001;SEJOUR 12",
                "0000000002;00000000000000000012;0000000012;02;002;SEJOUR 12" }, File.ReadAllLines(Moteur.FichierRapssIndexAfter));

            // before : lignes archivées renumérotées, puis les ajouts numérotés après la base (2)
            Assert.Equal(new[] { Rapss("00002", "A002", "B002"), Rapss("00002", "A003", "B003"), Rapss("00001", "A001", "B001"), Rapss("00003", "A004", "B004"), Rapss("00003", "A006", "B006") }, File.ReadAllLines(Moteur.FichierRapssBefore));
            // 00012 and 00011 get their new numbers 2 and 1, and the unchanged 00013 is absent.
            // The two 00014 rows, type A in RS with no new number, follow as 3, one above the
            // highest number in the base (2).
            Assert.Equal(new[] { Sta("00002", "A002"), Sta("00002", "A003"), Sta("00001", "A001"), Sta("00003", "A004"), Sta("00003", "A006") }, File.ReadAllLines(Moteur.FichierStaBefore));
            Assert.Equal(new[] { Leg("00002", "A002", "B002"), Leg("00002", "A003", "B003"), Leg("00001", "A001", "B001"), Leg("00003", "A004", "B004"), Leg("00003", "A006", "B006") }, File.ReadAllLines(Moteur.FichierLegBefore));
            // ANO holds one line per stay, so the two 00014 sequences give a single line.
            Assert.Equal(new[] { Ano("00002"), Ano("00001"), Ano("00003") }, File.ReadAllLines(Moteur.FichierAnoBefore));
            // Only archived MED lines that are not repeated in the new MED file are expected:
            // 00012/A009 and 00014/A004. 00012/A002, 00011/A001 and 00013/A005 also appear in the
            // new file.
            Assert.Equal(new[] { Med("00002", "A009", "B009"), Med("00003", "A004", "B004") }, File.ReadAllLines(Moteur.FichierMedBefore));
            Assert.Equal(new[] { "EHPA 1" }, File.ReadAllLines(Moteur.FichierEhpaBefore));
            Assert.Equal(new[] { StringsLamdaHad.EnteteRapssIndex,
                "0000000002;00000000000000000012;0000000012;01;001;SEJOUR 12",
                "0000000002;00000000000000000012;0000000012;02;002;SEJOUR 12",
                "0000000001;00000000000000000011;0000000011;01;001;SEJOUR 11",
                "0000000003;00000000000000000014;0000000014;03;007;SEJOUR 14",
                "0000000003;00000000000000000014;0000000014;04;008;SEJOUR 14" }, File.ReadAllLines(Moteur.FichierRapssIndexBefore));

            // One line per RS row of type R or C, in new-number order: Finess, new number, the two
            // keys, the type letter, and the integer from that RS row (21, 22, 23).
            Assert.Equal(new[] { Finess + ";00001;A001;B001;C;23", Finess + ";00002;A002;B002;R;21", Finess + ";00002;A003;B003;R;22" }, File.ReadAllLines(Moteur.FichierLamdaModif));
            // The log adds the ten-digit new number, the old stay number and the RS row id (00011
            // is row 3) before the keys.
            Assert.Equal(new[] { "0000000001;00011;3;A001;B001;C;23", "0000000002;00012;1;A002;B002;R;21", "0000000002;00012;2;A003;B003;R;22" }, File.ReadAllLines(Moteur.FichierLamdaModifLog));
            // Only the three R/C rows are counted; the two A rows are not.
            Assert.Equal(3, Compteurs.NbRpssAnnuleRemplace);
        }

        [Fact]
        public void Sans_table_de_comparaison_MED_aucun_fichier_MED_n_est_ecrit()
        {
            PreparerExport(false);

            // Without the flag, Generer still succeeds and writes the other files.
            Assert.True(CreerFichiersExport.Generer());

            Assert.True(File.Exists(Moteur.FichierLamdaModif));
            Assert.False(File.Exists(Moteur.FichierMedAfter));
            Assert.False(File.Exists(Moteur.FichierMedBefore));
        }

        [Fact]
        public void Un_fichier_archive_absent_donne_false_apres_son_message()
        {
            PreparerExport(true);
            File.Delete(Moteur.FichierRapssArchive);

            using (FermeBoites boites = new FermeBoites())
            {
                Assert.False(CreerFichiersExport.Generer());
                // Exactly one error box appears before false is returned.
                Assert.Equal(new[] { StringsLamdaHad.TitreErreur }, boites.Titres);
            }
            // The run stops before the modification file is written.
            Assert.False(File.Exists(Moteur.FichierLamdaModif));
        }

        [Fact]
        public void ControleNbModificationsRpss_compte_l_archive_puis_echoue_sur_ses_chaines_cachees()
        {
            Preparer();
            CreerBase(true);
            // Set to true first so the assertion below shows the check resets it.
            Moteur.BooleenNbRPSSModifSup5Pourcent = true;

            using (FermeBoites boites = new FermeBoites())
            {
                Assert.False(ModificationRPSS.ControleNbModificationsRpss());
                Assert.Equal(new[] { "[20204]" }, boites.Titres);
            }
            // CreerBase inserts 40 traitemenRapss rows, and all of them are counted.
            Assert.Equal(40, Compteurs.NbRpssArchive);
            Assert.False(Moteur.BooleenNbRPSSModifSup5Pourcent);
        }
    }
}
