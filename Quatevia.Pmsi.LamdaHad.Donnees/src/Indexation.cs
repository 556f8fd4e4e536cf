/*
 * Creates SQLite indexes on the application's working tables so that later lookups and joins on
 * them can use indexed keys. Each static method opens its own connection to the database file
 * named by paramSQLite.baseSQLite and runs a fixed batch of CREATE INDEX IF NOT EXISTS statements
 * on one group of tables. It then disposes the command and closes the connection. The methods
 * share no state apart from that file path, so they can be called in any order and repeated, but
 * every table they name must already exist. A failure is shown to the user in a message box and
 * returned as false rather than thrown.
 */
using System;
using System.Data.SQLite;
using System.Data;
using System.Windows.Forms;
namespace Quatevia.Pmsi.LamdaHad.Donnees
{
    /// <summary>
    /// Holds only static methods; instances carry no data, so the empty public constructor is not
    /// needed to call any of them.
    /// </summary>
    public class Indexation
    {
        public Indexation()
        {
        }
        /// <summary>
        /// Indexes traitemenRapss and comparerRSA_A, and returns true when all four statements ran.
        /// Each statement commits on its own with no enclosing transaction, so when one fails, the
        /// indexes built before it stay in place and the ones after it are not attempted.
        /// </summary>
        public static bool CreationIndexTraRapssArchiveComp()
        {
            SQLiteConnection Con = null;
            SQLiteCommand Commande = null;
            try
            {
                // The path is read at call time, so the method works on whichever database
                // paramSQLite.baseSQLite names at that moment; Version=3 selects the SQLite 3 file
                // format.
                string ConnectionString = "Data Source=" + paramSQLite.baseSQLite + ";Version=3;Compress=True;";

                Con = new SQLiteConnection(ConnectionString);
                Con.Open();
                Commande = Con.CreateCommand();

                // A UNIQUE index fails to build if existing rows already share a key. For example,
                // two rows with the same depidentif, trihospi and datesortie and rangfacture 1 and
                // 2 are accepted, but a second row with rangfacture 1 makes this statement throw.
                // Rows with NULL in any key column never conflict, because SQLite treats NULLs as
                // distinct in unique indexes.
                Commande.CommandText = "CREATE UNIQUE INDEX IF NOT EXISTS [traitementrapss.depidentif/trihospi/datesortie/rangfacture] ON traitemenRapss(depidentif,trihospi,datesortie,rangfacture  ASC) ";
                Commande.ExecuteNonQuery();
                // IF NOT EXISTS checks only the index name, so an index already present under this
                // name is left unchanged even if its columns differ.
                Commande.CommandText = "CREATE  INDEX IF NOT EXISTS [traitementrapss.version] ON traitemenRapss(version ASC) ";
                Commande.ExecuteNonQuery();

                Commande.CommandText = "CREATE INDEX IF NOT EXISTS [comparerRSA_A.depactivite] ON comparerRSA_A(depactivite ASC) ";
                Commande.ExecuteNonQuery();
                // Only queries that filter on v11_1, or on v11_1 and v11_2, can use this composite
                // index; a filter on v11_2 or v11_3 alone cannot use it.
                Commande.CommandText = "CREATE INDEX IF NOT EXISTS [comparerRSA_A.v11_1.v11_2,.v11_3] ON comparerRSA_A(v11_1 ASC,v11_2  ASC,v11_3  ASC) ";
                Commande.ExecuteNonQuery();


                return true;
            }
            catch (Exception Erreur)
            {
                string message = "Creation index sur la table traitemenRapss.\r\n\r\n";
                message += Erreur.Message;
                // The dialog blocks the calling thread until the user clicks OK, and only then
                // does the method return false.
                MessageBox.Show(message, "Erreur base données", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (Commande != null)
                {
                    Commande.Dispose();
                }
                // If Open threw, Con is non-null but not open, and the State test skips Close in
                // that case.
                if (Con != null && Con.State == ConnectionState.Open)
                {
                    Con.Close();
                }
            }
        }
        /// <summary>
        /// Applies the same unique four-column key and version index to both traitemenRapss_tmptrav
        /// and traitemenRapss_tmp, in that order, with the same partial-failure behaviour as the
        /// method above.
        /// </summary>
        public static bool CreationIndexTraRapssInterfaceComp()
        {
            SQLiteConnection Con = null;
            SQLiteCommand Commande = null;
            try
            {
                string ConnectionString = "Data Source=" + paramSQLite.baseSQLite + ";Version=3;Compress=True;";

                Con = new SQLiteConnection(ConnectionString);
                Con.Open();
                Commande = Con.CreateCommand();
                // Index names share one namespace across the whole database, so each name carries
                // its table's prefix. If another table already had an index with this exact name,
                // IF NOT EXISTS would silently skip creating it here.
                Commande.CommandText = "CREATE UNIQUE INDEX IF NOT EXISTS [traitementrapss_tmptrav.depidentif/trihospi/datesortie/rangfacture] ON traitemenRapss_tmptrav(depidentif,trihospi,datesortie,rangfacture  ASC) ";
                Commande.ExecuteNonQuery();
                Commande.CommandText = "CREATE  INDEX IF NOT EXISTS [traitementrapss_tmptrav.version] ON traitemenRapss_tmptrav(version ASC) ";
                Commande.ExecuteNonQuery();
                Commande.CommandText = "CREATE UNIQUE INDEX IF NOT EXISTS [traitementrapss_tmp.depidentif/trihospi/datesortie/rangfacture] ON traitemenRapss_tmp(depidentif,trihospi,datesortie,rangfacture  ASC) ";
                Commande.ExecuteNonQuery();
                Commande.CommandText = "CREATE  INDEX IF NOT EXISTS [traitementrapss_tmp.version] ON traitemenRapss_tmp(version ASC) ";
                Commande.ExecuteNonQuery();


                return true;
            }
            catch (Exception Erreur)
            {
                string message = "Creation index sur la table traitemenRapss.\r\n\r\n";
                message += Erreur.Message;
                MessageBox.Show(message, "Erreur base données", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (Commande != null)
                {
                    Commande.Dispose();
                }
                // Unlike the first method, this Close runs even when Open failed.
                if (Con != null)
                {
                    Con.Close();
                }
            }
        }
        /// <summary>
        /// Indexes NvauxModif on the three-column key and on depidentif alone. Here the success
        /// return comes after the finally block, while the catch returns false before it.
        /// </summary>
        public static bool CreationIndexRechNveauxModif()
        {
            SQLiteConnection Con = null;
            SQLiteCommand Commande = null;
            try
            {
                string ConnectionString = "Data Source=" + paramSQLite.baseSQLite + ";Version=3;Compress=True;";

                Con = new SQLiteConnection(ConnectionString);
                Con.Open();
                Commande = Con.CreateCommand();

                Commande.CommandText = "CREATE INDEX IF NOT EXISTS [Nveaux.depidentif/trihospi/datesortie] ON NvauxModif(depidentif,trihospi,datesortie ASC) ";
                Commande.ExecuteNonQuery();
                Commande.CommandText = "CREATE  INDEX IF NOT EXISTS [Nveaux.depidentif] ON NvauxModif(depidentif ASC) ";
                Commande.ExecuteNonQuery();


            }
            catch (Exception Erreur)
            {
                string message = "Creation index sur la table NvauxModif.\r\n\r\n";
                message += Erreur.Message;
                MessageBox.Show(message, "Erreur base données", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (Commande != null)
                {
                    Commande.Dispose();
                }
                if (Con != null)
                {
                    Con.Close();
                }
            }
            // Reached only when no statement threw; by this point the finally block has already
            // closed the connection.
            return true;

        }
        /// <summary>
        /// Adds four indexes to adminsej: the three-column key, depidentif alone, and two on
        /// anohosp with rechabor2. Their bracketed names differ, so IF NOT EXISTS treats each as a
        /// separate index.
        /// </summary>
        public static bool CreationIndexRechNveauxModifAdminSej()
        {
            SQLiteConnection Con = null;
            SQLiteCommand Commande = null;
            try
            {
                string ConnectionString = "Data Source=" + paramSQLite.baseSQLite + ";Version=3;Compress=True;";

                Con = new SQLiteConnection(ConnectionString);
                Con.Open();
                Commande = Con.CreateCommand();

                Commande.CommandText = "CREATE INDEX IF NOT EXISTS [adminsej.depidentif/trihospi/datesortie] ON adminsej(depidentif,trihospi,datesortie ASC) ";
                Commande.ExecuteNonQuery();
                Commande.CommandText = "CREATE INDEX IF NOT EXISTS [adminsej.depidentif] ON adminsej(depidentif ASC) ";
                Commande.ExecuteNonQuery();
                // Brackets let the name contain a comma and a slash, which plain SQLite
                // identifiers do not allow.
                Commande.CommandText = "CREATE INDEX IF NOT EXISTS [adminsej.anohosp,/rechabor2] ON adminsej(anohosp,rechabor2 ASC) ";
                Commande.ExecuteNonQuery();
                Commande.CommandText = "CREATE  INDEX IF NOT EXISTS [adminsej.anohosp/rechabor2] ON adminsej(anohosp ASC,rechabor2) ";
                Commande.ExecuteNonQuery();



            }
            catch (Exception Erreur)
            {
                string message = "Creation index sur la table adminsej.\r\n\r\n";
                message += Erreur.Message;
                MessageBox.Show(message, "Erreur base données", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (Commande != null)
                {
                    Commande.Dispose();
                }
                if (Con != null)
                {
                    Con.Close();
                }
            }
            return true;

        }
        /// <summary>
        /// Indexes comparerRSA_A_P and comparerRSA_A_H. The unique keys are built first, so
        /// duplicates in either table stop the method before the plain depidentif indexes are
        /// created.
        /// </summary>
        public static bool CreationIndexComparaisonRsa()
        {
            SQLiteConnection Con = null;
            SQLiteCommand Commande = null;
            try
            {
                string ConnectionString = "Data Source=" + paramSQLite.baseSQLite + ";Version=3;Compress=True;";

                Con = new SQLiteConnection(ConnectionString);
                Con.Open();
                Commande = Con.CreateCommand();

                Commande.CommandText = "CREATE UNIQUE INDEX IF NOT EXISTS [comparerRSA_A_P.depidentif/trihospi/datesortie/rang] ON comparerRSA_A_P(depidentif,trihospi,datesortie,rang  ASC) ";
                Commande.ExecuteNonQuery();
                Commande.CommandText = "CREATE UNIQUE INDEX IF NOT EXISTS [comparerRSA_A_H.depidentif/trihospi/datesortie/rang] ON comparerRSA_A_H(depidentif,trihospi,datesortie,rang  ASC) ";
                Commande.ExecuteNonQuery();
                // SQL keywords are case-insensitive, so "Create" behaves the same as "CREATE".
                Commande.CommandText = "Create  INDEX IF NOT EXISTS [comparerRSA_A_P.depidentif] ON comparerRSA_A_P(depidentif ASC) ";
                Commande.ExecuteNonQuery();
                Commande.CommandText = "Create  INDEX IF NOT EXISTS [comparerRSA_A_H.depidentif] ON comparerRSA_A_H(depidentif ASC) ";
                Commande.ExecuteNonQuery();



            }
            catch (Exception Erreur)
            {
                string message = "Creation index sur les tables comparerRSA_A_P et comparerRSA_A_H.\r\n\r\n";
                message += Erreur.Message;
                MessageBox.Show(message, "Erreur base données", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (Commande != null)
                {
                    Commande.Dispose();
                }
                if (Con != null)
                {
                    Con.Close();
                }
            }
            return true;

        }
        /// <summary>
        /// Indexes anohosp_err_mtx on (numdel, rssnum, i) and anohosp_err_cout_var on GHM. The two
        /// statements are independent, and the error message names both tables because either one
        /// may be the one that failed.
        /// </summary>
        public static bool CreationIndexComparaisonAnoHosp()
        {
            SQLiteConnection Con = null;
            SQLiteCommand Commande = null;
            try
            {
                string ConnectionString = "Data Source=" + paramSQLite.baseSQLite + ";Version=3;Compress=True;";

                Con = new SQLiteConnection(ConnectionString);
                Con.Open();
                Commande = Con.CreateCommand();

                // Hyphens are allowed in the name only because it is bracketed.
                Commande.CommandText = "CREATE INDEX IF NOT EXISTS [anohosp-err-MTx.numdel,rssnum,i] ON anohosp_err_mtx(numdel,rssnum,i ASC) ";
                Commande.ExecuteNonQuery();
                Commande.CommandText = "CREATE INDEX IF NOT EXISTS [anohosp-errCout_var.GHM] ON anohosp_err_cout_var(GHM ASC) ";
                Commande.ExecuteNonQuery();


            }
            catch (Exception Erreur)
            {
                string message = "Creation index sur les tables anohosp_err_mtx et anohosp_err_cout_var.\r\n\r\n";
                message += Erreur.Message;
                MessageBox.Show(message, "Erreur base données", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (Commande != null)
                {
                    Commande.Dispose();
                }
                if (Con != null)
                {
                    Con.Close();
                }
            }
            return true;

        }
        /// <summary>
        /// Indexes hopPmsi on the three-column key and on numdel paired with an expression on
        /// rssnum.
        /// </summary>
        public static bool CreationIndexHospPmsiArchive()
        {
            SQLiteConnection Con = null;
            SQLiteCommand Commande = null;
            try
            {
                string ConnectionString = "Data Source=" + paramSQLite.baseSQLite + ";Version=3;Compress=True;";

                Con = new SQLiteConnection(ConnectionString);
                Con.Open();
                Commande = Con.CreateCommand();

                Commande.CommandText = "CREATE  INDEX IF NOT EXISTS [hopPmsi.depidentif/trihospi/datesortie] ON hopPmsi(depidentif,trihospi,datesortie  ASC) ";
                Commande.ExecuteNonQuery();
                // rssnum/1 makes this an index on an expression rather than on the raw column.
                // SQLite stores the numeric result, so a text value '0042' is keyed as 42. A query
                // uses this index only when it repeats the same expression, as in WHERE numdel = ?
                // AND rssnum/1 = ?. Indexes on expressions need SQLite 3.9 or later.
                Commande.CommandText = "CREATE INDEX IF NOT EXISTS [hopPmsi.numdel,rssnum/1] ON hopPmsi(numdel,rssnum/1 ASC) ";
                Commande.ExecuteNonQuery();

            }
            catch (Exception Erreur)
            {
                string message = "Creation index sur la table HOPPMSI.\r\n\r\n";
                message += Erreur.Message;
                MessageBox.Show(message, "Erreur base données", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (Commande != null)
                {
                    Commande.Dispose();
                }
                if (Con != null)
                {
                    Con.Close();
                }
            }
            return true;
        }
        /// <summary>
        /// Repeats the hopPmsi indexing on hopPmsi_tmptrav, including the expression index on
        /// rssnum/1.
        /// </summary>
        public static bool CreationIndexHospPmsiInterface()
        {
            SQLiteConnection Con = null;
            SQLiteCommand Commande = null;
            try
            {
                string ConnectionString = "Data Source=" + paramSQLite.baseSQLite + ";Version=3;Compress=True;";

                Con = new SQLiteConnection(ConnectionString);
                Con.Open();
                Commande = Con.CreateCommand();

                Commande.CommandText = "CREATE  INDEX IF NOT EXISTS [hopPmsi_tmptrav.depidentif/trihospi/datesortie] ON hopPmsi_tmptrav(depidentif,trihospi,datesortie  ASC) ";
                Commande.ExecuteNonQuery();
                // As with hopPmsi, lookups must write rssnum/1 to match this index.
                Commande.CommandText = "CREATE INDEX IF NOT EXISTS [hopPmsi_tmptrav.numdel,rssnum/1] ON hopPmsi_tmptrav(numdel,rssnum/1 ASC) ";
                Commande.ExecuteNonQuery();
            }
            catch (Exception Erreur)
            {
                string message = "Creation index sur la table hopPmsi_tmptrav.\r\n\r\n";
                message += Erreur.Message;
                MessageBox.Show(message, "Erreur base données", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (Commande != null)
                {
                    Commande.Dispose();
                }
                if (Con != null)
                {
                    Con.Close();
                }
            }
            return true;
        }
        /// <summary>
        /// Builds one three-part index on hopPmsi_AnohospModif with the expression rssnum/1 in the
        /// middle. The leading numdel column still serves queries that use numdel alone, but
        /// reaching i through the index requires the rssnum/1 expression as well.
        /// </summary>
        public static bool CreationIndexAnoHospModifies()
        {
            SQLiteConnection Con = null;
            SQLiteCommand Commande = null;
            try
            {
                string ConnectionString = "Data Source=" + paramSQLite.baseSQLite + ";Version=3;Compress=True;";

                Con = new SQLiteConnection(ConnectionString);
                Con.Open();
                Commande = Con.CreateCommand();

                // Only a query that filters on numdel, rssnum/1 and then i, in that order, can use
                // all three index columns.
                Commande.CommandText = "CREATE INDEX IF NOT EXISTS [hopPmsi-anohospModif.numdel/rssnum/i] ON hopPmsi_AnohospModif(numdel,rssnum/1,i ASC) ";
                Commande.ExecuteNonQuery();

            }
            catch (Exception Erreur)
            {
                string message = "Creation index sur la table hopPmsi_Anohospmodif.\r\n\r\n";
                message += Erreur.Message;
                MessageBox.Show(message, "Erreur base données", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (Commande != null)
                {
                    Commande.Dispose();
                }
                // Closes the connection only if it actually opened, as in the first method.
                if (Con != null && Con.State == ConnectionState.Open)
                {
                    Con.Close();
                }
            }
            return true;
        }
    }
}
