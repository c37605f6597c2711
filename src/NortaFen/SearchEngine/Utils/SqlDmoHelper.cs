/*
 * Tet builds a StringBuilder with length zero, appends a fixed text and returns nothing.
 */
using System.Linq;
using System.Text;
using NortaFen.SearchEngine.Schema;

namespace NortaFen.SearchEngine.Utils
{
    public class SqlDmoHelper
    {
        public void Tet(){ 
            var sb=new StringBuilder(){ Length = 0 }.Append("ddd");
        }
    }
}
