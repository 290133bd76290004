using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenraTix.Web.Forms;
using FenraTix.Web.Forms.Models;
using Xunit;

namespace FenraTix.Tests
{
    public class WebFormsTests
    {
        class OrderModel : FormModel<OrderModel>
        {
            public OrderModel(Page page = null) : base(page) { }

            /// <summary>
            /// Posted keys take the form prefix.field.index, for example "order.qty.7".
            /// </summary>
            protected override string FormPrefix { get { return "order"; } }

            /// <summary>
            /// FormField gives the key's field part. Note has no attribute, so binding it is
            /// refused.
            /// </summary>
            [FormField("qty")]
            public int Qty { get; set; }

            public string Note { get; set; }
        }

        // A form posted as a browser sends it.
        class Post : SimpleWorkerRequest
        {
            readonly byte[] body;

            /// <summary>
            /// The request is for order.aspx with an empty query string, and its output is
            /// discarded.
            /// </summary>
            public Post(string form) : base("order.aspx", "", TextWriter.Null)
            {
                body = Encoding.UTF8.GetBytes(form);
            }

            public override string GetHttpVerbName() { return "POST"; }

            public override string GetKnownRequestHeader(int index)
            {
                // Without this content type the body is not parsed as form fields. The length
                // tells the runtime how much body to read.
                if (index == HeaderContentType) return "application/x-www-form-urlencoded";
                if (index == HeaderContentLength) return body.Length.ToString();
                return base.GetKnownRequestHeader(index);
            }

            public override byte[] GetPreloadedEntityBody() { return body; }
        }

        // A page that builds its model as it loads.
        class OrderPage : Page
        {
            public OrderModel Model;

            protected override void OnLoad(EventArgs e)
            {
                // Built during load, when the posted form is already available, so the constructor
                // can read it from the page.
                Model = new OrderModel(this);
            }
        }

        [Fact]
        public void ThePostedFormFillsTheModel()
        {
            var page = new OrderPage();
            // other.qty.7 carries a different prefix and is ignored. Qty takes 5, converted to
            // int.
            page.ProcessRequest(new HttpContext(new Post("order.qty.7=5&order.note.7=x&other.qty.7=9")));
            Assert.Equal(5, page.Model.Qty);
        }

        [Fact]
        public void BindsAControlToAFormFieldProperty()
        {
            var box = new TextBox();
            new OrderModel().BindControlToProperty(box, m => m.Qty, 7);
            // The attribute holds the same key a posted form uses for this property and index.
            Assert.Equal("order.qty.7", box.Attributes[OrderModel.ControlAttribute]);
        }

        [Fact]
        public void RefusesUndecoratedPropertiesAndMissingArguments()
        {
            var model = new OrderModel();
            var refused = Assert.Throws<ArgumentException>(() => model.BindControlToProperty(new TextBox(), m => m.Note, 7));
            Assert.Contains("Property: Note", refused.Message);
            Assert.Throws<ArgumentException>(() => model.BindControlToProperty(null, m => m.Qty, 7));
            Assert.Throws<ArgumentException>(() => model.BindControlToProperty(new TextBox(), null, 7));
        }

        [Fact]
        public void FormValuesNeedAPrefixAndAPage()
        {
            // ToList enumerates the result, so the argument check is reached even if it runs only
            // on enumeration.
            Assert.Throws<ArgumentException>(() => FormsUtility.GetFormValuesFromIDPrefix(new Page(), null).ToList());
            Assert.Throws<ArgumentException>(() => FormsUtility.GetFormValuesFromIDPrefix(null, "x").ToList());
        }
    }
}
