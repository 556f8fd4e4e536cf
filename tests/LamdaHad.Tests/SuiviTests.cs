/*
 * Checks progress reporting in Suivi, using a standalone bar and label, along with the counter
 * reset in Compteurs and the report paths set by Rapports.InitialiserRapports. The last two tests
 * find their members by reflection over public static properties, so adding a property changes the
 * expected counts.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Quatevia.Pmsi.LamdaHad.Metier;
using Quatevia.Pmsi.LamdaHad.Metier.Rapport;
using Xunit;

namespace LamdaHad.Tests
{
    public class SuiviTests
    {
        [Fact]
        public void Suivi_renseigne_la_barre_le_message_et_le_fichier_de_suivi()
        {
            Jeu.Preparer();
            // Created before Renseigne appends to the tracking file.
            Directory.CreateDirectory(Rep.Log);
            ProgressBar barre = new ProgressBar();
            Label message = new Label();
            Suivi.ProgressBarMainForm = barre;
            Suivi.MsgLabel = message;
            Suivi.Init();
            // Start time in whole seconds, taken just before the call, so the elapsed value ending
            // the tracking line is expected to be 0.
            Moteur.EntierTempsCalcule = System.Environment.TickCount / 1000;

            // The pre-processing step puts the bar at 3 out of a maximum of 12.
            Suivi.Renseigne((int)Etapes.LamdaHad.PreTraitement, Etapes.Traitement.PreTraitement);

            Assert.Equal(12, barre.Maximum);
            Assert.Equal(3, barre.Value);
            Assert.Equal("[18308][18506]", message.Text);
            // A single Renseigne call writes exactly one tracking line.
            Assert.Equal(new[] { "[20302]3[20322][18308][18506][20328]0" }, File.ReadAllLines(Fic.FichierSuivi));

            Suivi.RenseigneMsgLabel("en cours");
            Assert.Equal("en cours", message.Text);
            // Interrupting fills the bar to its maximum and replaces the label text.
            Suivi.InterrompreProgression();
            Assert.Equal("[20440]", message.Text);
            Assert.Equal(12, barre.Value);
            Suivi.TraitementErrone();
            Assert.Equal("[20486]", message.Text);
            Suivi.TraitementFini();
            Assert.Equal("[20524]", message.Text);
            Suivi.TraitementFini("fini");
            Assert.Equal("fini", message.Text);
        }

        [Fact]
        public void InitCompteurs_remet_les_treize_compteurs_a_zero()
        {
            PropertyInfo[] compteurs = typeof(Compteurs).GetProperties(BindingFlags.Public | BindingFlags.Static);
            foreach (PropertyInfo compteur in compteurs)
                compteur.SetValue(null, 7.0);

            Compteurs.InitCompteurs();

            Assert.Equal(13, compteurs.Length);
            Assert.All(compteurs, c => Assert.Equal(0.0, (double)c.GetValue(null)));
        }

        [Fact]
        public void InitialiserRapports_place_les_neuf_rapports_dans_le_dossier_Log()
        {
            Jeu.Preparer();

            Assert.True(Rapports.InitialiserRapports());

            string[] chemins = typeof(Rapports).GetProperties(BindingFlags.Public | BindingFlags.Static).Select(p => (string)p.GetValue(null)).ToArray();
            // Nine distinct values means no two reports share a path.
            Assert.Equal(9, chemins.Distinct().Count());
            // A separator is appended because GetDirectoryName drops the trailing one that Rep.Log
            // carries.
            Assert.All(chemins, c => Assert.Equal(Rep.Log, Path.GetDirectoryName(c) + Path.DirectorySeparatorChar));
        }
    }
}
