/*
 * Treats two OptionStudent objects as equal when their studentId strings match exactly, case
 * included, and hashes that same id, so studentId must not be null when hashing.
 */
using System.Collections.Generic;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// OptionStudent比较器
    /// 以studentId为比较依据
    /// </summary>
    public class OptionStudentEquality : IEqualityComparer<OptionStudent>
    {
        public bool Equals(OptionStudent x, OptionStudent y)
        {
            return x.studentId == y.studentId;
        }

        public int GetHashCode(OptionStudent obj)
        {
            return obj.studentId.GetHashCode();
        }
    }
}
