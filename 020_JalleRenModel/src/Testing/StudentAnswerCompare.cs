/*
 * Orders StudentAnswer rows with online students before offline ones, then by Initial through
 * string.Compare.
 */
using System.Collections.Generic;

namespace JalleRen.Model.Testing
{
    public class StudentAnswerCompare : IComparer<StudentAnswer>
    {
        /// <summary>
        /// Explicit interface method, so it is reached only through IComparer&lt;StudentAnswer&gt;,
        /// as in List.Sort.
        /// </summary>
        int IComparer<StudentAnswer>.Compare(StudentAnswer x, StudentAnswer y)
        {
            //如果x在线，y不在线
            if (x.Online == true && y.Online == false)
            {
                return -1;
            }
            //如果x不在线，y在线
            else if (x.Online == false && y.Online == true)
            {
                return 1;
            }
            return string.Compare(x.Initial, y.Initial);
        }
    }
}
