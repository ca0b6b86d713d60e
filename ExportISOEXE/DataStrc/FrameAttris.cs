/*
 * Collects title-block input. Sign-off roles, discipline, phase and sub-items are ComboboxFrame
 * selections. Scale, date, version, project names, drawing number prefix and starting serial
 * number are plain strings.
 */
namespace ExportISOEXE.DataStrc
{
    public class FrameAttris
    {
        public ComboboxFrame CB_Major { get; set; }

        public ComboboxFrame CB_ProjectLeader { get; set; }

        public ComboboxFrame CB_Approver { get; set; }

        public ComboboxFrame CB_RegisteredEngineer { get; set; }

        public ComboboxFrame CB_Reviewer { get; set; }

        public string TB_Scale  { get; set; } 

        public ComboboxFrame CB_Checker { get; set; }

        public ComboboxFrame CB_Phase { get; set; }

        public ComboboxFrame CB_Designer{ get; set; }

        public string TB_Date  { get; set; } 

        public ComboboxFrame CB_Drafter  { get; set; }

        public string TB_Version  { get; set; } 

        public string TB_ProjectNameCN  { get; set; } 

        public string TB_ProjectNameEN  { get; set; } 

        public ComboboxFrame CB_SubItemCN  { get; set; }  

        public ComboboxFrame CB_SubItemEN  { get; set; }  

        /// <summary>
        /// Sits beside CB_SubItemEN, so the English sub-item exists both as a selection and as free
        /// text.
        /// </summary>
        public string TB_SubItemEN  { get; set; } 

        public string TB_DrawingNoPrefix  { get; set; } 

        /// <summary>
        /// Kept as text; nothing here parses it as a number.
        /// </summary>
        public string TB_StartingSerialNo  { get; set; }

        /// <summary>
        /// Every ComboboxFrame property is created here, so none is null after construction, while
        /// every string property starts null.
        /// </summary>
        public FrameAttris()
        {
            CB_Major = new ComboboxFrame();
            CB_ProjectLeader = new ComboboxFrame();
            CB_Approver = new ComboboxFrame();
            CB_RegisteredEngineer = new ComboboxFrame();
            CB_Reviewer = new ComboboxFrame();
            CB_Checker = new ComboboxFrame();
            CB_Phase = new ComboboxFrame();
            CB_Designer = new ComboboxFrame();
            CB_Drafter = new ComboboxFrame();
            CB_SubItemCN = new ComboboxFrame();
            CB_SubItemEN = new ComboboxFrame();
        }
    }
}
