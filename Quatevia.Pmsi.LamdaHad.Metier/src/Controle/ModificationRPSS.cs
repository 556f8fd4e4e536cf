/*
 * Checks whether the number of RPSS found to differ exceeds 5% of the archived RPSS count, and
 * records the answer in Moteur.BooleenNbRPSSModifSup5Pourcent. The flag is reset to false first.
 * The archive count is then taken through Rapport.GenerationRapport, which fills
 * Compteurs.NbRpssArchive. A SQLite connection to Donnees.paramSQLite.baseSQLite runs a set of
 * statements and reads a scalar count into Compteurs.NbRpssDifferents. The method returns true
 * when the check ran, and false if the archive count fails or any step throws.
 */
using System;
using System.Linq;

namespace Quatevia.Pmsi.LamdaHad.Metier.Controle
{
    class ModificationRPSS
    {
        public static bool ControleNbModificationsRpss()
        {
            string LaCommandeSQL = string.Empty ;
            System.Data.SQLite.SQLiteConnection cnnDonnees = null;
            System.Data.SQLite.SQLiteCommand commandTravail = null;
            // Reset before the early return below, so a true value left by an earlier run never
            // survives a failed count.
            Moteur.BooleenNbRPSSModifSup5Pourcent = false;
            if (!Rapport.GenerationRapport.CountNbRpssArchive())
            {
                return false;
            }
            // Threshold example: 400 archived RPSS give 20.0.
            Double nbSeuil = Compteurs.NbRpssArchive * 0.05;
            try
            {
                // Ouverture d'une connexion sur la base
                string connexion = euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(19396) + Donnees.paramSQLite.baseSQLite + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(19424);
                cnnDonnees = new System.Data.SQLite.SQLiteConnection(connexion);
                cnnDonnees.Open();
                commandTravail = cnnDonnees.CreateCommand();
                // This statement runs before the table is built, and its result is not read.
                commandTravail.CommandText = euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(19498);
                commandTravail.ExecuteNonQuery();
                //on crée une table vollatile pour les rpss de l'archive $
                LaCommandeSQL = euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(19596);
                LaCommandeSQL = LaCommandeSQL + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(19666);
                LaCommandeSQL = LaCommandeSQL + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(19782);
                LaCommandeSQL = LaCommandeSQL + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(19896);
                commandTravail.CommandText = LaCommandeSQL;
                commandTravail.ExecuteNonQuery();
                commandTravail.CommandText = euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(19944);
                // Zeroed first so the counter holds 0, not a stale value, if ExecuteScalar throws.
                Compteurs.NbRpssDifferents = 0;
                Compteurs.NbRpssDifferents = Convert.ToDouble( commandTravail.ExecuteScalar());
                // The comparison is strict: with a threshold of 20, a count of 21 sets the flag
                // but 20 does not.
                if (Compteurs.NbRpssDifferents  > nbSeuil )
                {
                    // A null Finness5 means no exemption, so the flag is set. The flag stays false
                    // only when Finness5 contains Moteur.ChaineNoFiness.
                    if (Moteur.Finness5 != null )
                    {
                        if (Moteur.Finness5.Contains(Moteur.ChaineNoFiness ))
                        {
                            Moteur.BooleenNbRPSSModifSup5Pourcent = false;
                        }
                        else
                        {
                            Moteur.BooleenNbRPSSModifSup5Pourcent = true;
                        }
                    }
                    else
                    {
                        Moteur.BooleenNbRPSSModifSup5Pourcent = true;
                    }
                }
                return true;

            }
            catch (Exception excep)
            {
                // The error text is two fixed pieces, a blank line, then the exception message.
                string message  = euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB( 20010);
                message += euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(20146);
                message = message + Environment.NewLine + Environment.NewLine +excep.Message;
                System.Windows.Forms.MessageBox.Show(message, euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.e3u2EZYMB(20204), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return false;
            }
            finally
            {
                // Runs on every exit path, including the return true, and closes the connection
                // only if it was opened.
                if (cnnDonnees != null && cnnDonnees.State == System.Data.ConnectionState.Open)
                {
                    // fermeture de la connexion
                    cnnDonnees.Close();
                }
            }
         }
    }
}
