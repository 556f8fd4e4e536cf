/*
 * Holds a single count query against the work database. The connection is opened and closed by
 * hand, and any error is turned into a message box and a false result.
 */
using System;
using System.Data.SQLite;
using System.Windows.Forms;
using Quatevia.Pmsi.LamdaHad.Donnees;

namespace Quatevia.Pmsi.LamdaHad.Metier.Rapport
{
    /// <summary>
    /// Comptages des rapports de fin de traitement.
    /// </summary>
    public class GenerationRapport
    {
        /// <summary>
        /// Compte les RPSS archivés (table traitemenRapss) dans Compteurs.NbRpssArchive ; en cas
        /// d'échec, un message puis false.
        /// </summary>
        public static bool CountNbRpssArchive()
        {
            // Stays null until the constructor succeeds, so the finally block can tell whether
            // there is anything to close.
            SQLiteConnection cn = null;
            try
            {
                cn = new SQLiteConnection(StringsLamdaHad.ConnectBegin + paramSQLite.baseSQLite + StringsLamdaHad.ConnectSQLiteEnd);
                cn.Open();
                SQLiteCommand sql = cn.CreateCommand();
                sql.CommandText = "SELECT COUNT(*) FROM traitemenRapss";
                // ExecuteScalar returns the count as a 64-bit integer, which is stored here as a
                // double.
                Compteurs.NbRpssArchive = Convert.ToDouble(sql.ExecuteScalar());
                return true;
            }
            catch (Exception e)
            {
                string message = "Comptage des RPSS archivés impossible." + Environment.NewLine + Environment.NewLine + e.Message;
                MessageBox.Show(message, "Erreur base données", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                // Closes only an open connection. A connection whose Open threw is left as it is.
                if (cn != null && cn.State == System.Data.ConnectionState.Open)
                    cn.Close();
            }
        }
    }
}
