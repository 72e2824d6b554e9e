namespace GarteBex
{
    using System;
    /// <summary>
    /// Base class for all EGSolar model object ids.
    /// </summary>
    [Serializable]
    public class EGID
    {
        /// <summary>
        /// -1 marks an unset id and matches NullID.
        /// </summary>
        private readonly int m_id = -1;

        internal EGID()
        {
            this.m_id = -1;
        }

        internal EGID(int i)
        {
            this.m_id = i;
        }

        internal int IntId
        {
            get { return m_id; }
        }

        /// <summary>
        /// Override Equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            return obj is EGID other && other.m_id == m_id;
        }

        /// <summary>
        /// Override GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return m_id.GetHashCode();
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator ==(EGID a, EGID b)
        {
            bool bRet = false;
            if (object.Equals(a, null) && object.Equals(b, null))
            {
                bRet = true;
            }
            else
            {
                if (!object.Equals(a, null) && !object.Equals(b, null))
                {
                    bRet = a.m_id == b.m_id;
                }
                else
                {
                    bRet = false;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Not Equals
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator !=(EGID a, EGID b)
        {
            bool bRet = true;
            if (object.Equals(a, null) && object.Equals(b, null))
            {
                bRet = false;
            }
            else
            {
                if (!object.Equals(a, null) &&
                    !object.Equals(b, null))
                {
                    bRet = a.m_id != b.m_id;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Less than
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <(EGID a, EGID b)
        {
            // Ordering operators return false whenever either side is null, so with a null, both a
            // < b and a >= b are false.
            bool bRet = false;
            if (!object.Equals(a, null) && !object.Equals(b, null))
            {
                bRet = a.m_id < b.m_id;
            }
            return bRet;
        }
        internal object Clone()
        {
            return new EGID(this.m_id);
        }

        /// <summary>
        /// Greater than operator 
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >(EGID a, EGID b)
        {
            bool bRet = false;
            if (!object.Equals(a, null) && !object.Equals(b, null))
            {
                bRet = a.m_id > b.m_id;
            }
            return bRet;
        }

        /// <summary>
        /// Less than or equals operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <=(EGID a, EGID b)
        {
            bool bRet = false;
            if (!object.Equals(a, null) && !object.Equals(b, null))
            {
                bRet = a.m_id <= b.m_id;
            }
            return bRet;
        }

        /// <summary>
        /// Greater than or equals operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >=(EGID a, EGID b)
        {
            bool bRet = false;
            if (!object.Equals(a, null) && !object.Equals(b, null))
            {
                bRet = a.m_id >= b.m_id;
            }
            return bRet;
        }

        /// <summary>
        /// NullID for all EGSolar Model object typess.
        /// </summary>
        public static EGID NullID { get; } = new EGID(-1);
    }
}
