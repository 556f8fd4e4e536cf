using System;
using System.IO;
using System.Text;

namespace Quatevia.Pmsi.LamdaHad.Metier
{
    /// <summary>
    /// Static progress tracker shared by the whole run; the bar and label must be assigned before
    /// Init or any update is called.
    /// </summary>
    public static class Suivi
    {
        /// <summary>
        /// Champ permettant de renseigner le progress contrat à suivre
        /// </summary>
        internal static System.Windows.Forms.ProgressBar _progressBar;
        /// <summary>
        /// Champ permettant de renseigner le label mis à jour à la fin de chaque étape
        /// </summary>
        internal static System.Windows.Forms.Label _msgLabel;
        /// <summary>
        /// Champ permettant de compter le nombre d'étapes
        /// </summary>
        public static int NbEtapes = 12;
        
        /// <summary>
        /// Propriété qui permet d'assigner le champ _progressBar par une ProgressBar
        /// </summary>
        public static System.Windows.Forms.ProgressBar ProgressBarMainForm
        {
            set { _progressBar = value; }
        }

        /// <summary>
        /// Propriété qui permet d'assigner le champ MsgLabel par un Label
        /// </summary>
        public static System.Windows.Forms.Label MsgLabel
        {
            set { _msgLabel = value; }
        }

        /// <summary>
        /// Méthode permettant d'initialiser la méthode suivi
        /// </summary>
        public static void Init()
        {
            // Must run before the first Renseigne, otherwise a step number above the default
            // maximum throws when assigned to Value.
            _progressBar.Maximum = NbEtapes;
        }

        /// <summary>
        /// Méthode permettant de mettre à jour le suivi du traitement
        /// </summary>
        /// <param name="noEtape"></param>
        /// <param name="titre"></param>
        public static void Renseigne(int noEtape, string titre)
        {
            StreamWriter fichierLog = null;
            // The step number must lie within the bar's range, or setting Value throws before
            // anything is logged.
            _progressBar.Value = noEtape;
            _msgLabel.Text = titre;
            // Lets the form repaint during a long run on the UI thread; user input is also
            // processed here, so re-entrant events can occur.
            System.Windows.Forms.Application.DoEvents();
            try
            {
                // Appends to the follow-up file; a logging failure only shows a message and never
                // stops the run.
                fichierLog = new StreamWriter(Fic.FichierSuivi, true, Encoding.Default);
                // Seconds elapsed since the previous step, then reset as the base for the next
                // one; e.g. 1000 s then 1130 s gives 130 s.
                int TempsIntervalle = Environment.TickCount / 1000 - Moteur.EntierTempsCalcule;
                Moteur.EntierTempsCalcule = Environment.TickCount / 1000;
                // Integer division truncates, so 130 s is logged as 2 minutes and a step under 60
                // s as 0.
                TempsIntervalle = TempsIntervalle / 60; //passage en minutes
                string LigneEcrite = euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(20302) +
                    noEtape +   euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(20322) + titre +
                    euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(20328) + TempsIntervalle;
                fichierLog.WriteLine(LigneEcrite);
            }
            catch (Exception monExcep)
            {
                System.Windows.Forms.MessageBox.Show(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(20354) + monExcep.Message);
            }
            finally
            {
                if (fichierLog != null)
                    fichierLog.Close();
            }
        }

        public static void RenseigneMsgLabel( string titre)
        {
            _msgLabel.Text = titre;
            System.Windows.Forms.Application.DoEvents();
        }
        
        /// <summary>
        /// Méthode permettant de stopper la progression de la barre
        /// </summary>
        public static void InterrompreProgression()
        {
            _progressBar.Value = NbEtapes;
            _msgLabel.Text = euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(20440);
            System.Windows.Forms.Application.DoEvents();
        }
        public static void TraitementErrone()
        {
            _progressBar.Value = NbEtapes;
            _msgLabel.Text = euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(20486);
            System.Windows.Forms.Application.DoEvents();
        }
        public static void TraitementFini()
        {
            _progressBar.Value = NbEtapes;
            _msgLabel.Text = euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(20524);
            System.Windows.Forms.Application.DoEvents();
        }
        public static void TraitementFini(string leTexte)
        {
            _progressBar.Value = NbEtapes;
            _msgLabel.Text =  leTexte;
            System.Windows.Forms.Application.DoEvents();
        }
    }
}
