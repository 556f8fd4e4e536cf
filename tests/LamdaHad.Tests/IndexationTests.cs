/*
 * Runs the nine index-creation methods of Indexation against the work database built from the
 * schema file, then counts indexes in sqlite_master. A second pass checks that rerunning returns
 * true and leaves the count unchanged. Another test calls one method on a database created without
 * the schema and expects false after a single error box.
 */
using System;
using System.Data.SQLite;
using Quatevia.Pmsi.LamdaHad.Donnees;
using Xunit;

namespace LamdaHad.Tests
{
    public class IndexationTests
    {
        /// <summary>
        /// Kept in an array so both passes run the same methods in the same order.
        /// </summary>
        private static readonly Func<bool>[] Methodes =
        {
            Indexation.CreationIndexTraRapssArchiveComp, Indexation.CreationIndexTraRapssInterfaceComp,
            Indexation.CreationIndexRechNveauxModif, Indexation.CreationIndexRechNveauxModifAdminSej,
            Indexation.CreationIndexComparaisonRsa, Indexation.CreationIndexComparaisonAnoHosp,
            Indexation.CreationIndexHospPmsiArchive, Indexation.CreationIndexHospPmsiInterface,
            Indexation.CreationIndexAnoHospModifies
        };

        private static long NbIndex()
        {
            // sqlite_master lists the schema objects; SQLite returns COUNT(*) as a 64-bit integer,
            // hence the cast to long.
            using (SQLiteConnection cn = Jeu.Ouvrir())
                return (long)new SQLiteCommand("SELECT COUNT(*) FROM sqlite_master WHERE type = 'index'", cn).ExecuteScalar();
        }

        [Fact]
        public void Les_neuf_indexations_creent_leurs_index_et_peuvent_etre_relancees()
        {
            Jeu.Preparer();
            Jeu.CreerBase(true);

            Assert.All(Methodes, m => Assert.True(m()));
            // 25 index, dont un index de version pour chacune des trois tables traitemenRapss
            Assert.Equal(25, NbIndex());
            Assert.All(Methodes, m => Assert.True(m()));
            // An unchanged count after the second pass means reruns neither fail nor add indexes.
            Assert.Equal(25, NbIndex());
        }

        [Fact]
        public void Une_table_absente_donne_false_apres_son_message()
        {
            // Without CreerBase the database has no tables, so the index creation cannot find its
            // table.
            Jeu.Preparer();
            using (FermeBoites boites = new FermeBoites())
            {
                Assert.False(Indexation.CreationIndexHospPmsiArchive());
                Assert.Equal(new[] { "Erreur base données" }, boites.Titres);
            }
        }
    }
}
