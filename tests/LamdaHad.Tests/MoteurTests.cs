/*
 * Runs the whole treatment the way a user would: settings are passed in the startup collection,
 * the main window is shown and its start button is clicked. The outcome is read from the titles of
 * closed message boxes, the tracking file, the export folder, the progress bar and the label. With
 * the signature returned by ArchiveTests.CreerSauvegardes the run reaches export; with 32 zeros it
 * stops after the first step.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Quatevia.Pmsi.LamdaHad;
using Quatevia.Pmsi.LamdaHad.Donnees;
using Quatevia.Pmsi.LamdaHad.Metier;
using Quatevia.Pmsi.LamdaHad.Metier.Versionnalisation;
using Xunit;

namespace LamdaHad.Tests
{
    public class MoteurTests
    {
        /// <summary>
        /// Lance le traitement comme un utilisateur : réglages lus au démarrage, fenêtre
        /// principale, clic sur le bouton. Rend les titres des messages affichés.
        /// </summary>
        private static string[] Lancer(FormPrincipale fenetre, string signature)
        {
            // Keys are given as the startup code reads them; Finess5 is empty and the paths come
            // from Jeu.Preparer.
            Program.ChargerParametres(new NameValueCollection
            {
                { "NoFiness", Jeu.Finess }, { "Annee", "2012" }, { "Periode", "12" }, { "SignatureArchive", signature },
                { "DossierSauvegarde", Moteur.DossierSauvegardeRecherche }, { "DossierTravail", Rep.RepTravail },
                { "BaseSQLite", paramSQLite.baseSQLite }, { "Finess5", "" }
            });
            using (FermeBoites boites = new FermeBoites())
            {
                fenetre.Show();
                fenetre.boutonLancer.PerformClick();
                // The titles are copied before Dispose stops the timer.
                return boites.Titres.ToArray();
            }
        }

        private static string[] EtapesSuivies()
        {
            // Each tracking line starts with a 7-character marker. The step number sits between it
            // and "[20322]", so "[20302]3[20322]…" gives "3".
            return File.ReadAllLines(Fic.FichierSuivi).Select(l => l.Substring(7, l.IndexOf("[20322]") - 7)).ToArray();
        }

        [Fact]
        public void Le_traitement_va_de_la_sauvegarde_aux_fichiers_d_export()
        {
            string dossier = Jeu.Preparer();
            Jeu.CreerBase(true);
            Jeu.EcrireInterface();
            string signature = ArchiveTests.CreerSauvegardes(dossier);

            using (FormPrincipale fenetre = new FormPrincipale())
            {
                // Seul le contrôle des 5 %, dont les chaînes sont cachées, montre son message
                Assert.Equal(new[] { "[20204]" }, Lancer(fenetre, signature));

                // Only these steps write a tracking line in this run.
                Assert.Equal(new[] { "1", "2", "3", "6", "7", "10" }, EtapesSuivies());
                Assert.Equal(16, Directory.GetFiles(Moteur.RepExport).Length);
                Assert.Equal(5, File.ReadAllLines(Moteur.FichierRapssBefore).Length);
                // The bar ends at its maximum of 12 both when the run finishes and when it stops
                // early.
                Assert.Equal(12, fenetre.barreProgression.Value);
                // The checksum is recomputed here, so the expected text follows whatever table
                // files are present.
                Assert.Equal("Traitement terminé. RPSS archivés : 40 ; RPSS différents : 0 ; RPSS annulés ou remplacés : 3 ; somme de contrôle CNAM : "
                    + ControleCnam.CalcCtlCNAM(), fenetre.labelMessage.Text);
            }
        }

        [Fact]
        public void Une_autre_signature_arrete_le_traitement()
        {
            string dossier = Jeu.Preparer();
            Jeu.CreerBase(true);
            Jeu.EcrireInterface();
            ArchiveTests.CreerSauvegardes(dossier);

            using (FormPrincipale fenetre = new FormPrincipale())
            {
                // The only box shown is the backup-file selection box.
                Assert.Equal(new[] { "Sélection du fichier de sauvegarde" }, Lancer(fenetre, new string('0', 32)));

                Assert.Equal(new[] { "1" }, EtapesSuivies());
                Assert.Equal(12, fenetre.barreProgression.Value);
                Assert.Equal("[20486]", fenetre.labelMessage.Text);
                // Stopping at step 1 leaves the export folder empty.
                Assert.Empty(Directory.GetFiles(Moteur.RepExport));
            }
        }
    }
}
