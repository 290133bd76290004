using System;
using System.Linq;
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
            public OrderModel() : base(null) { }

            protected override string FormPrefix { get { return "order"; } }

            [FormField("qty")]
            public int Qty { get; set; }

            public string Note { get; set; }
        }

        [Fact]
        public void BindsAControlToAFormFieldProperty()
        {
            var box = new TextBox();
            new OrderModel().BindControlToProperty(box, m => m.Qty, 7);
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
            Assert.Throws<ArgumentException>(() => FormsUtility.GetFormValuesFromIDPrefix(new Page(), null).ToList());
            Assert.Throws<ArgumentException>(() => FormsUtility.GetFormValuesFromIDPrefix(null, "x").ToList());
        }
    }
}
