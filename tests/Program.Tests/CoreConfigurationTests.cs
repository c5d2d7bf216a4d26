using System;
using System.IO;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // Settings: GlobalInstaller builds DefaultConfiguration and calls Initialize(), which reads
    // Application.xml, SimFleetConfig.xml (web services), the product file and the data files under dataPath.
    public class CoreConfigurationTests
    {

        // A copy of the shipped data/ with the given files replaced (path under configuration/ -> XML text).
        private static string DataWith(params (string file, string xml)[] files)
        {
            var dir = TestData.Copy();
            foreach (var (file, xml) in files)
                File.WriteAllText(Path.Combine(dir, "configuration", file), xml);
            return dir;
        }

        [Fact]
        public void ShippedDataGivesTheProductAndItsExerciseTemplates()
        {
            var configuration = TestData.Configuration();

            Assert.True(configuration.IsServiceReady);
            Assert.Equal("ObrirexCar", configuration.GetStrValue("Configuration_ProductModel"));
            Assert.Equal(new[] { "FreeDriving" }, configuration.ProductExercises);
            Assert.Equal("FreeDriving", configuration.ExerciseTemplatesDB["FreeDriving"].Id);
            Assert.Equal(7777, configuration.GetIntValue("Configuration_NetPort"));
        }

        [Fact]
        public void WebServiceValueBeatsProductWhichBeatsTheProductRootAndApplicationDefaults()
        {
            var data = DataWith(
                ("Application.xml", File.ReadAllText(Path.Combine(TestData.Folder, "configuration/Application.xml"))
                    .Replace("</Configuration>", "<Param key=\"K_Default\" value=\"app\" /><Param key=\"K_Product\" value=\"app\" /><Param key=\"K_Fleet\" value=\"app\" /></Configuration>")),
                ("products/SimFleetConfig.xml", "<Configuration><Param key=\"K_Fleet\" value=\"fleet\" /></Configuration>"),
                ("products/product_config_ObrirexCar.xml", "<product><Param key=\"Configuration_ProductRoot\" value=\"Car\" />" +
                    "<Param key=\"Product_AvailableExercises\"><value>FreeDriving</value></Param>" +
                    "<Param key=\"K_Product\" value=\"product\" /><Param key=\"K_Fleet\" value=\"product\" /><Param key=\"K_Root\" value=\"product\" /></product>"),
                ("products/product_config_Car.xml", "<product><Param key=\"K_Root\" value=\"root\" /><Param key=\"K_RootOnly\" value=\"root\" /></product>"));

            var configuration = TestData.Configuration(data);

            Assert.Equal("app", configuration.GetStrValue("K_Default"));
            Assert.Equal("product", configuration.GetStrValue("K_Product"));
            Assert.Equal("fleet", configuration.GetStrValue("K_Fleet"));
            Assert.Equal("product", configuration.GetStrValue("K_Root"));
            Assert.Equal("root", configuration.GetStrValue("K_RootOnly"));
            var missing = Assert.Throws<SMKException>(() => configuration.GetStrValue("K_Nowhere"));
            Assert.Equal((0, 1), (missing.ErrorGroup, missing.ErrorCode));
        }

        // The configuration menu stores a choice with SetStrValue (PlayerPrefs); a key with a value domain only
        // takes a stored choice inside the domain, otherwise its first domain value.
        [Fact]
        public void StoredChoiceIsTakenOnlyWhenInTheKeysDomain()
        {
            var configuration = TestData.Configuration(DataWith(("Application.xml", File.ReadAllText(Path.Combine(TestData.Folder, "configuration/Application.xml"))
                .Replace("</Configuration>", "<Param key=\"K_Screen\" value=\"1\"><value>2</value><value>1</value></Param></Configuration>"))));
            try
            {
                Assert.Equal("1", configuration.GetStrValue("K_Screen"));
                configuration.SetIntValue("K_Screen", 2);
                Assert.Equal("2", configuration.GetStrValue("K_Screen"));
                configuration.SetIntValue("K_Screen", 3);
                Assert.Equal("2", configuration.GetStrValue("K_Screen"));
                Assert.Equal(new[] { "2", "1" }, configuration.GetStrDomain("K_Screen"));
            }
            finally
            {
                PlayerPrefs.DeleteKey("K_Screen");
            }
        }

        [Fact]
        public void StoredChoiceOfAKeyWithoutDomainIsTaken()
        {
            var configuration = TestData.Configuration(DataWith(("Application.xml", File.ReadAllText(Path.Combine(TestData.Folder, "configuration/Application.xml"))
                .Replace("</Configuration>", "<Param key=\"K_Volume\" value=\"5\" /></Configuration>"))));
            try
            {
                configuration.SetIntValue("K_Volume", 8);
                Assert.Equal(8, configuration.GetIntValue("K_Volume"));
            }
            finally
            {
                PlayerPrefs.DeleteKey("K_Volume");
            }
        }
    }
}
