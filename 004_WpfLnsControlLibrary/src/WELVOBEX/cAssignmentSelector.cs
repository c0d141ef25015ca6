namespace WELVOBEX
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// What a selector reads and marks on an assignment from factoryAssignmentDefaults.xml.
    /// </summary>
    public interface IAssignment
    {
        string Name { get; }
        string DisplayName { get; }
        bool Assigned { get; set; }
    }

    /// <summary>
    /// The assignments the device's program allows, shared by the input, output and Modbus point
    /// selectors. An assignment taken by a point leaves AssignmentList until it is released again.
    /// </summary>
    public abstract class cAssignmentSelector<T> where T : IAssignment
    {
        public ObservableCollection<T> AssignmentList { get; set; }

        public List<T> AllAssignmentList { get; set; }

        public abstract string NotAssignedName { get; }

        public void SetAsAssigned(string name)
        {
            if (name == NotAssignedName)
                return;
            foreach (var item in AssignmentList.Where(x => x.Name == name).ToList())
            {
                item.Assigned = true;
                AssignmentList.Remove(item);
            }
        }

        public void ClearAsAssigned(string name)
        {
            if (name == NotAssignedName)
                return;
            foreach (var item in AllAssignmentList.Where(x => x.Name == name && x.Assigned).ToList())
            {
                item.Assigned = false;
                int i = 0;
                while (i < AssignmentList.Count && (AssignmentList[i].Name == NotAssignedName || string.Compare(AssignmentList[i].DisplayName, item.DisplayName, StringComparison.CurrentCulture) < 0))
                    i++;
                AssignmentList.Insert(i, item);
            }
        }

        /// <summary>
        /// Returns -1 when no assignment in AssignmentList has the name.
        /// </summary>
        public int ConvertNameToIndex(string name)
        {
            for (int i = 0; i < AssignmentList.Count; i++)
            {
                if (AssignmentList[i].Name == name)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// An unknown name is shown as it is.
        /// </summary>
        public string ConvertNameToDisplayName(string name)
        {
            foreach (var item in AllAssignmentList)
            {
                if (item.Name == name)
                    return item.DisplayName;
            }
            return name;
        }
    }
}
