/*
 * Main window. A click hands the progress bar and the message label to Suivi, then runs
 * Moteur.LancerTraitement on the UI thread with the button disabled until it returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quatevia.Pmsi.LamdaHad.Metier;

namespace Quatevia.Pmsi.LamdaHad
{
    /// <summary>
    /// Fenêtre principale : la barre de progression et le message que Suivi met à jour, et le
    /// bouton qui lance le traitement.
    /// </summary>
    internal class FormPrincipale : Form
    {
        internal readonly ProgressBar barreProgression = new ProgressBar();
        internal readonly Label labelMessage = new Label();
        internal readonly Button boutonLancer = new Button();

        public FormPrincipale()
        {
            Text = "LAMDA HAD";
            ClientSize = new Size(560, 130);
            barreProgression.SetBounds(12, 12, 536, 24);
            labelMessage.SetBounds(12, 44, 536, 40);
            boutonLancer.SetBounds(448, 92, 100, 28);
            boutonLancer.Text = "Lancer";
            boutonLancer.Click += boutonLancer_Click;
            Controls.AddRange(new Control[] { barreProgression, labelMessage, boutonLancer });
        }

        private void boutonLancer_Click(object sender, EventArgs e)
        {
            // Suivi must hold both controls before the run starts, because each step reports its
            // progress through them.
            Suivi.ProgressBarMainForm = barreProgression;
            Suivi.MsgLabel = labelMessage;
            // LancerTraitement runs synchronously, so the button stays disabled for the whole run.
            // Its boolean result is ignored here.
            boutonLancer.Enabled = false;
            Moteur.LancerTraitement();
            boutonLancer.Enabled = true;
        }
    }
}
