/*
 * Checks that BrandInfo survives a round trip through XmlSerializer with all seven fields intact,
 * and that every serialized child element is in the tempuri.org namespace.
 */
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using Nt.Tool.SysWebServices;
using Xunit;

namespace Tests
{
    public class BrandInfoTests
    {
        [Fact]
        public void BrandInfoGoesThroughXmlInTheTempuriNamespace()
        {
            BrandInfo brand = new BrandInfo { BrandId = 7, BrandName = "Acme", BrandImg = "a.png", BrandDrive = "d32.zip", BrandSotr = 3, BarnadHardware = "hw", BrandDrive64 = "d64.zip" };
            XmlSerializer serializer = new XmlSerializer(typeof(BrandInfo));
            StringWriter xml = new StringWriter();

            serializer.Serialize(xml, brand);
            BrandInfo back = (BrandInfo)serializer.Deserialize(new StringReader(xml.ToString()));

            // The serialized text is parsed on its own so the element namespaces can be checked,
            // which comparing the deserialized object alone would not reveal.
            XElement root = XElement.Parse(xml.ToString());
            Assert.All(root.Elements(), element => Assert.Equal("http://tempuri.org/", element.Name.NamespaceName));
            Assert.Equal("Acme", (string)root.Element(XName.Get("BrandName", "http://tempuri.org/")));
            // Comparing two object arrays checks all seven properties in one assertion; boxed ints
            // such as 7 and 3 compare equal element by element.
            Assert.Equal(new object[] { 7, "Acme", "a.png", "d32.zip", 3, "hw", "d64.zip" },
                new object[] { back.BrandId, back.BrandName, back.BrandImg, back.BrandDrive, back.BrandSotr, back.BarnadHardware, back.BrandDrive64 });
        }
    }
}
