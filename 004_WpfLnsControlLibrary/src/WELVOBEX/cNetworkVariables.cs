/*
 * An observable list of cNetworkVariable entries, each pairing a programmatic name and a public
 * name with a type id, a type name and a VAR_TYPES length. Type information arrives as strings of
 * the form "id^name". The name part is looked up in the SNVT_list XML of a cLnsCommon instance to
 * set the length. Lookups scan the list linearly and return the first match, or else an empty
 * string, -1, NULL or null. Update methods change every matching entry and silently stop at the
 * first bad input.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;

namespace WELVOBEX
{
    public class cNetworkVariables : ObservableCollection<cNetworkVariable>
    {
        /// <summary>
        /// Each collection creates its own instance; only its SNVT_list, with "name" and "type"
        /// attributes, is used here.
        /// </summary>
        private cLnsCommon lnsC = new cLnsCommon();
        public cNetworkVariables() : base() { }
        
        /// <summary>
        /// Counts the entries whose IsInCommunications is false; an empty list gives 0.
        /// </summary>
        public Int32 NonCommunicatingVariablesCount()
        {
            return (from cNetworkVariable
                    in this
                    where !cNetworkVariable.IsInCommunications
                    select cNetworkVariable).Count();
        }

        /// <summary>
        /// Only non-communicating entries have their Value blanked; the others keep their current
        /// value.
        /// </summary>
        public void ClearAllNonCommunicatingVariables()
        {
            foreach (cNetworkVariable item in this)
            {
                if (!item.IsInCommunications)
                {
                    item.Value = string.Empty;
                }
            }
        }

        /// <summary>
        /// For example, "3^typeA" gives TypeId 3 and TypeName "typeA". A non-numeric id gives
        /// TypeId 0. A string without '^' gives an empty name and a NULL length. Each part falls
        /// back on its own, so the entry is always added, and duplicate names are not checked.
        /// </summary>
        public void AddNetworkVariablePair(string prgName, string PublicName, string typeAndId)
        {
            cNetworkVariable oNetworkVariable = new cNetworkVariable();
            oNetworkVariable.ProgramaticName = prgName;
            oNetworkVariable.PublicName = PublicName;
            try
            {
                oNetworkVariable.TypeId = Convert.ToInt32(typeAndId.Split(new char[] { '^' })[0]);
            }
            catch 
            {
                oNetworkVariable.TypeId = 0;
            }
            try
            {
                oNetworkVariable.TypeName = typeAndId.Split(new char[] { '^' })[1];
            }
            catch
            {
                oNetworkVariable.TypeName = string.Empty;
            }
            try
            {
                // Takes the first SNVT_list element whose "name" attribute equals the type name.
                // Its "type" attribute, converted to an integer, is cast to VAR_TYPES. A missing
                // or non-numeric attribute lands in the catch and gives NULL.
                var snvt_search = from System.Xml.Linq.XElement el
                in lnsC.SNVT_list.Elements()
                                       where (string)el.Attribute("name") == typeAndId.Split(new char[] { '^' })[1]
                                       orderby (string)el.Attribute("name") ascending
                                       select el;
                if (snvt_search.Count() > 0)
                {
                    foreach (System.Xml.Linq.XElement el in snvt_search)
                    {
                        oNetworkVariable.TypeLength = (VAR_TYPES)Convert.ToInt32(el.Attribute("type").Value);
                        break;
                    }
                }
                else
                {
                    oNetworkVariable.TypeLength = VAR_TYPES.NULL;
                }
            }
            catch
            {
                oNetworkVariable.TypeLength = VAR_TYPES.NULL;
            }            
            this.Add(oNetworkVariable);
        }
        
        /// <summary>
        /// With duplicate public names, the earliest added entry wins.
        /// </summary>
        public string GetProgramaticNameFromPublicName(string name)
        {
            try
            {
                foreach (cNetworkVariable item in this)
                {
                    if (item.PublicName == name)
                    {
                        return item.ProgramaticName;
                    }
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
        public string GetPublicNameFromProgramaticName(string prgName)
        {
            try
            {
                foreach (cNetworkVariable item in this)
                {
                    if (item.ProgramaticName == prgName)
                    {
                        return item.PublicName;
                    }
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// Copies the list into an array just to count it, so the result always equals Count.
        /// </summary>
        public Int32 Length
        {
            get
            {
                return (from cNetworkVariable i in this
                        select i).ToArray().Length;
            }
        }

        /// <summary>
        /// ElementAt throws ArgumentOutOfRangeException for an index outside 0..Count-1; nothing
        /// here catches it.
        /// </summary>
        public string GetProgramaticNameFromIndex(int i)
        {
            return (from cNetworkVariable j in this
                    select j).ElementAt(i).ProgramaticName;
        }
        public string GetPublicNameFromIndex(int i)
        {
            return (from cNetworkVariable j in this
                    select j).ElementAt(i).PublicName;
        }

        /// <summary>
        /// Returns -1 when the name is not found. Note that 0 can mean a stored id whose parse
        /// failed in AddNetworkVariablePair.
        /// </summary>
        public Int32 GetSnvtFormatIndex(string name)
        {            
            try
            {
                foreach (cNetworkVariable item in this)
                {
                    if (item.PublicName == name)
                    {
                        return item.TypeId;
                    }
                }
                return -1;
            }
            catch
            {
                return -1;
            }
        }
        public string GetSnvtFormatName(string name)
        {
            try
            {
                foreach (cNetworkVariable item in this)
                {
                    if (item.PublicName == name)
                    {
                        return item.TypeName;
                    }
                }
                return "";
            }
            catch
            {
                return "";
            }            
        }
        /// <summary>
        /// Returns NULL both when the name is missing and when the stored length was never
        /// resolved.
        /// </summary>
        public VAR_TYPES GetVarTypeFromPublicName(string name)
        {
            try
            {
                foreach (cNetworkVariable item in this)
                {
                    if (item.PublicName == name)
                    {
                        return item.TypeLength;
                    }
                }
                return VAR_TYPES.NULL;
            }
            catch
            {
                return VAR_TYPES.NULL;
            }
        }

        /// <summary>
        /// Updates every entry with that public name. The fields are set in order, so a newType
        /// without '^' sets TypeId, then throws on the name part, leaving TypeName and TypeLength
        /// unchanged and skipping later entries. If no SNVT entry matches, TypeLength keeps its old
        /// value rather than becoming NULL.
        /// </summary>
        public void UpdateTypeInfoFromPublicName(string name, string newType)
        {
            try
            {
                foreach (cNetworkVariable item in this)
                {
                    if (item.PublicName == name)
                    {
                        item.TypeId = Convert.ToInt32(newType.Split(new char[] { '^' })[0]);
                        item.TypeName = newType.Split(new char[] { '^' })[1];
                        var snvt_search = from System.Xml.Linq.XElement el
                        in lnsC.SNVT_list.Elements()
                                            where (string)el.Attribute("name") == newType.Split(new char[] { '^' })[1]
                                            orderby (string)el.Attribute("name") ascending
                                            select el;
                        foreach (System.Xml.Linq.XElement el in snvt_search)
                        {
                            item.TypeLength = (VAR_TYPES)Convert.ToInt32(el.Attribute("type").Value);
                            break;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Same as the type update, but matches on programmatic name and renames the public name
        /// first. That rename stays in place even if the type part then fails.
        /// </summary>
        public void UpdateFromProgramaticName(string prgName, string newName, string newType)
        {
            try
            {
                foreach (cNetworkVariable item in this)
                {
                    if (item.ProgramaticName == prgName)
                    {
                        item.PublicName = newName;
                        item.TypeId = Convert.ToInt32(newType.Split(new char[] { '^' })[0]);
                        item.TypeName = newType.Split(new char[] { '^' })[1];
                        var snvt_search = from System.Xml.Linq.XElement el
                        in lnsC.SNVT_list.Elements()
                                            where (string)el.Attribute("name") == newType.Split(new char[] { '^' })[1]
                                            orderby (string)el.Attribute("name") ascending
                                            select el;
                        foreach (System.Xml.Linq.XElement el in snvt_search)
                        {
                            item.TypeLength = (VAR_TYPES)Convert.ToInt32(el.Attribute("type").Value);
                            break;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Renames every entry with that programmatic name; no match leaves the list unchanged.
        /// </summary>
        public void UpdateFromProgramaticName(string prgName, string newName)
        {
            try
            {
                foreach (cNetworkVariable item in this)
                {
                    if (item.ProgramaticName == prgName)
                    {
                        item.PublicName = newName;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Searches the whole list by programmatic name before trying public names. A programmatic
        /// match anywhere therefore beats an earlier public-name match. It returns null when
        /// neither matches.
        /// </summary>
        public cNetworkVariable GetNetworkVariableFromProgrammaticName(string prgName)
        {
            try
            {
                foreach (cNetworkVariable item in this)
                {
                    if (item.ProgramaticName == prgName)
                    {
                        return item;
                    }
                }
                foreach (cNetworkVariable item in this)
                {
                    if (item.PublicName == prgName)
                    {
                        return item;
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

    }
}
