namespace WELVOBEX
{
    /// <summary>
    /// An air unit's equipment type (UCPTequipmentType) by its enumeration name, with the text the
    /// unit type box shows for it.
    /// </summary>
    public class EQUIPMENT_TYPE
    {
        public string Enum { get; set; }

        public string DisplayName
        {
            get
            {
                switch (Enum)
                {
                    case "PRI_AIR_HEAT_THEN_COOL": return "Primary Air, Heat then Cool";
                    case "PRI_AIR_COOL_THEN_HEAT": return "Primary Air, Cool then Heat";
                    case "PRI_AIR_HEAT": return "Primary Air, Heat";
                    case "PRI_AIR_COOL": return "Primary Air, Cool";
                    case "PRI_AIR_HEAT_AND_COOL": return "Primary Air, Heat and Cool";
                    case "SPACE_HEAT_OR_COOL": return "Space Heat or Cool";
                    case "EQ_TYPE_SLAVE": return "Slave";
                    default: return Enum;
                }
            }
        }

        public string ToolTip
        {
            get { return Enum; }
        }
    }
}
