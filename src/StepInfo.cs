/*
 * Four settable integer step values with no logic or validation.
 */
namespace EBOX
{
    public class StepInfo
    {
        public int nPreStep { get; set; }
        public int nNextStep { get; set; }
        public int nCurStep { get; set; }
        public int nErrStep { get; set; }
    }
}
