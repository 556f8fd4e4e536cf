// Stand-in du magasin des chaînes cachées par l'obfuscateur. Il ne décode rien : chaque appel rend
// un marqueur neutre qui nomme l'identifiant demandé, par exemple [18308].
namespace euocZeaTqrofYprxfY
{
    public static class escfZ5regnyCNJdaXH
    {
        public static string e3u2EZYMB(int identifiant)
        {
            return "[" + identifiant + "]";
        }
    }
}
