/*
 * A registration form that takes its cd-key from cls_static.cdkey on every getObj call and does
 * not let the user edit it.
 */
namespace WindowsApplication1
{
    public class frm_TDSRegister : frm_register
    {
        private static frm_TDSRegister obj;

        public static new frm_TDSRegister getObj()
        {
            if (obj == null || obj.IsDisposed)
            {
                obj = new frm_TDSRegister();
            }
            obj.cdKeyTextBox.Text = cls_static.cdkey;
            return obj;
        }

        private frm_TDSRegister()
        {
            this.cdKeyTextBox.ReadOnly = true;
        }
    }
}
