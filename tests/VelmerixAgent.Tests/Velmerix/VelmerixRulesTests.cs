namespace VelmerixAgent.Tests.Velmerix
{
    using System;
    using Agents.Pos.Core.ValueObjects;
    using Agents.Pos.Velmerix.Bll.Cheques;
    using Xunit;

    public class VelmerixRulesTests
    {
        [Fact]
        public void XmlChequeFooters_MarkUpThePromocodeAndItsQrLink_AndNoCodeMeansNoFooter()
        {
            var web = new Uri("https://loyalty.example/");
            var xml = new XmlFooterBuilder("Ваш код {PromoCode}\n{PromoQRCode}", web);
            Assert.Equal("<split><left>Ваш код <f2>1234#0042</f2></left>\n<left>https://loyalty.example/code/1234-0042\r\n<qrcode>https://loyalty.example/code/1234-0042</qrcode></left>\n</split>",
                xml.CreateFooterWith(new Promocode("1234#0042")));
            Assert.Equal(string.Empty, xml.CreateFooterWith(Promocode.Empty));
            Assert.Equal(string.Empty, new TextFooterBuilder(40, "Ваш код {PromoCode}", web).CreateFooterWith(Promocode.Empty));
        }
    }
}
