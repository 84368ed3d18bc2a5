//------------------------------------------------------------------------------
// <自动生成>
//     此代码由工具生成。
//
//     对此文件的更改可能会导致不正确的行为，并且如果
//     重新生成代码，这些更改将会丢失。
// </自动生成>
//------------------------------------------------------------------------------



public partial class admin_System_SText {
    
    /// <summary>
    /// iTitle 控件。
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl iTitle;
    
    /// <summary>
    /// TextBox1 控件。
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox TextBox1;
}
