/*
 * Base for named model objects with an id. A new object has the null id and the name "Temp" plus
 * its type name. SetId replaces that name with the invariant form built from the type name and the
 * id.
 */
using System;

namespace GarteBex
{
    [Serializable]
    public abstract class EGObject
    {
        protected EGObject(string objName)
        {
            ObjectName = objName;
            Id = EGID.NullID;
            SetName(TempName);
        }

        private string TempName { get { return "Temp" + ObjectName; } }
        public string ObjectName { get; private set; }
        public EGID Id { get; private set; }
        public string Name { get; private set; }
        /// <summary>
        /// With ObjectName "PanelLib" and IntId 7 this gives "PanelLib.007"; D3 pads to at least
        /// three digits.
        /// </summary>
        public string InvariantName { get { return $"{ObjectName}.{Id.IntId:D3}"; } }

        internal void SetId(EGID newid)
        {
            Id = newid;
            SetName(InvariantName);
        }

        protected void SetName(string str)
        {
            Name = str;
        }

        internal void CopyDataFrom(EGObject other)
        {
            Id = EGID.NullID;
            SetName(TempName);
        }

        internal void CopyDataFromForCopiedName(EGObject other)
        {
            Id = EGID.NullID;
            SetName(other.Name);
        }
    }
}
