/*
 * Checks the CNAM checksum against a value rebuilt independently. The expected value is the MD5 of
 * the six files in the Tables folder beside the executable, read in list order, followed by
 * LAMDA.exe, written as lowercase hex. A second test hides one table for a moment and expects a
 * plain Exception whose inner exception is the missing-file error.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using Quatevia.Pmsi.LamdaHad.Metier;
using Quatevia.Pmsi.LamdaHad.Metier.Versionnalisation;
using Xunit;

namespace LamdaHad.Tests
{
    public class ControleCnamTests
    {
        /// <summary>
        /// Order matters: the digest covers the concatenated bytes, so swapping two names changes
        /// the expected value.
        /// </summary>
        private static readonly string[] Tables = { "TARIF_LISTE_JOURNEES", "TARIF_LISTE_ACTES", "RET_LMDA_LISTE_DIAG", "RET_LMDA_LISTE_DIAG2", "LISTEACTES", "LISTE_RED_CHU" };

        [Fact]
        public void CalcCtlCNAM_est_le_MD5_des_six_tables_puis_de_LAMDA_exe()
        {
            // SelectMany(File.ReadAllBytes) reads each file whole and appends it in order, with
            // the executable last.
            byte[] contenu = Tables.Select(t => Path.Combine(Application.StartupPath, "Tables", t))
                .Concat(new[] { Path.Combine(Application.StartupPath, "LAMDA.exe") })
                .SelectMany(File.ReadAllBytes).ToArray();
            // Each of the 16 hash bytes becomes two lowercase hex digits ("x2": byte 10 gives
            // "0a"), so the result is 32 characters long.
            using (MD5 md5 = MD5.Create())
                Assert.Equal(string.Concat(md5.ComputeHash(contenu).Select(o => o.ToString("x2"))), ControleCnam.CalcCtlCNAM());
        }

        [Fact]
        public void CalcCtlCNAM_sans_une_table_leve_l_exception_avec_sa_cause()
        {
            // Rep.Tables is concatenated without Path.Combine, so it must already end with a
            // separator.
            string table = Rep.Tables + "LISTEACTES";
            File.Move(table, table + ".mis_de_cote");
            try
            {
                // Assert.Throws<Exception> needs the exact type Exception, not a subclass.
                Exception erreur = Assert.Throws<Exception>(() => ControleCnam.CalcCtlCNAM());
                Assert.IsType<FileNotFoundException>(erreur.InnerException);
            }
            finally
            {
                // Restores the table even when an assertion fails, so the other tests still find
                // all six files.
                File.Move(table + ".mis_de_cote", table);
            }
        }
    }
}
