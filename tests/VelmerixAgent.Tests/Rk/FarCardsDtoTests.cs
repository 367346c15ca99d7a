using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;
using Xunit;

namespace VelmerixAgent.Tests.Rk
{
    public class FarCardsDtoTests
    {
        private static T Read<T>(string xml) => (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));

        private static XElement Write<T>(T value)
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(T)).Serialize(writer, value);
            return XElement.Parse(writer.ToString());
        }

        private const string Cheque =
            "<Cheque stationcode='1' restaurantcode='199' cashservername='MIDSERVER' generateddatetime='2024-05-01T12:00:00' chmode='1' locale='1049'" +
            " shiftdate='2024-05-01T00:00:00' shiftnum='3'>" +
            "<EXTINFO reservation=''><INTERFACES><INTERFACE type='FarCards' id='7' mode='0' interface='1'/></INTERFACES></EXTINFO>" +
            "<CHECKDATA ordernum='12/5' orderguid='{5C1D3E8A-0B4F-4E7A-9D1E-AAAABBBBCCCC}' guests='2' checknum='40' tablename='5'" +
            " startservice='2024-05-01T11:30:00' closedatetime='2024-05-01T12:00:00' checkguid='{CHECK}'>" +
            "<CHECKLINES><LINE id='1001' code='7' name='Борщ' uni='3' type='dish' quantity='2' price='150.50' sum='301.00' categ='Супы' categ_id='10'>" +
            "<DISCOUNTS><DISCOUNTPART/></DISCOUNTS></LINE></CHECKLINES></CHECKDATA></Cheque>";

        [Fact]
        public void RequestsAsFarCardsSendsThem_AreRead()
        {
            var info = Read<GetCardInfoExParam>($"<GetCardInfoExParam>{Cheque}<Card>-111111111111111118</Card><Restaurant>199</Restaurant><UnitNo>1</UnitNo></GetCardInfoExParam>");
            Assert.Equal(-111111111111111118L, info.Card);
            Assert.Equal(1, info.Cheque.ChMode);
            Assert.Equal(7, info.Cheque.ExtInfo.Interfaces.Single().Id);
            var line = info.Cheque.ChequeData.Lines.Single();
            Assert.Equal("{5C1D3E8A-0B4F-4E7A-9D1E-AAAABBBBCCCC}", info.Cheque.ChequeData.OrderGuid);
            Assert.Equal(("Борщ", "3", 2m, 301m, "Супы"), (line.Name, line.Uni, line.Quantity, line.Amount, line.Category));

            var transactions = Read<TransactionsExParam>(
                "<TransactionsExParam><EpTransactions><Item><CardNumber>1234567</CardNumber><TransactionType>1</TransactionType><Amount>30100</Amount>" +
                "<RestorauntCode>199</RestorauntCode><ChequeNumber>40</ChequeNumber></Item></EpTransactions>" + Cheque + "</TransactionsExParam>");
            Assert.Equal((1234567L, (byte)1, 30100L), (transactions.Transactions.Single().CardNumber, transactions.Transactions.Single().TransactionType,
                transactions.Transactions.Single().Amount));
            Assert.Equal("{CHECK}", transactions.Cheque.ChequeData.ChequeGuid);
        }

        [Fact]
        public void Answers_AreWrittenUnderTheNamesFarCardsReads_AndReadBack()
        {
            var card = new GetCardInfoExResp { Result = 0, OutKind = 1 };
            card.CardInfo.CardHolder = "Анна";
            card.CardInfo.PaymentAmount = 50000;
            var cardXml = Write(card);
            Assert.Equal("GetCardInfoExResp", cardXml.Name.LocalName);
            Assert.Equal("Анна", (string)cardXml.Element("Info").Element("CardHolder"));
            Assert.Null(cardXml.Element("SolvonorException"));
            Assert.Equal(50000, Read<GetCardInfoExResp>(cardXml.ToString()).CardInfo.PaymentAmount);

            var sale = new TransactionsExResp();
            sale.TRResponse.ErrorCode = 0;
            sale.TRResponse.PrintDocument = new PrintDocument { Code = 1, DocumentData = new DocumentData { Text00 = "Начислено 30 бонусов" } };
            var saleXml = Write(sale);
            Assert.Equal("Начислено 30 бонусов", (string)saleXml.Element("TRResponse").Element("PRINTDOCUMENT").Element("DOCUMENTDATA").Element("TEXT00"));
            Assert.Equal(1, Read<TransactionsExResp>(saleXml.ToString()).TRResponse.PrintDocument.Code);
        }
    }
}
