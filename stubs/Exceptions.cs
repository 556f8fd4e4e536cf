// Stand-in de la bibliothèque Quatevia.Pmsi.Exceptions de l'éditeur, qu'aucun registre ne sert.
using System;

namespace Quatevia.Pmsi.Exceptions
{
    public class DossierVideException : Exception
    {
        public DossierVideException(string message) : base(message) { }
    }

    public class RepertoireVideException : Exception
    {
        public RepertoireVideException(string message) : base(message) { }
    }
}
