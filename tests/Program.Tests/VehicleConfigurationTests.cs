using System.Collections.Generic;
using System.Reflection;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleDatabase.DataModel;
using Cargo = VehicleDynamics.Cargo;
using VehicleFactory;
using Xunit;
using Skin = VehicleMeshDescriptor.Skin.Id;

namespace Program.Tests
{
    // How a user vehicle is created: the global VehicleDatabaseService builds the user
    // vehicles of its database, and the scene's VehicleConfigurationParserService turns the exercise parameters
    // held by the ContextService into the creation settings of the chosen vehicle and its trailers.
    public class VehicleConfigurationTests
    {
        // The database the prefab's DataModelManager holds: a microbus, a truck with a trailer, and a vehicle whose
        // key is not a menu key.
        private static VehicleDatabaseService Database()
        {
            var data = new UserData();
            data.motorVehicles.Add(new MotorVehicle { id = 0, name = "Microbus" });
            data.motorVehicles.Add(new MotorVehicle { id = 1, name = "Truck" });
            data.trailers.Add(new Trailer { id = 0, name = "Tanker" });
            data.userVehicles.Add(new UserVehicle { id = 0, key = "MICROBUS", motorVehicleId = 0 });
            var truck = new UserVehicle { id = 1, key = "RIGID_TRUCK", motorVehicleId = 1 };
            truck.AddTrailer(0);
            data.userVehicles.Add(truck);
            data.userVehicles.Add(new UserVehicle { id = 2, key = "PROTOTYPE", motorVehicleId = 1 });

            var go = new GameObject("VehicleDatabase");
            var manager = go.AddComponent<DataModelManager>();
            manager.userData = data;
            var service = go.AddComponent<VehicleDatabaseService>();
            typeof(VehicleDatabaseService).GetField("dataModelManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, manager);
            service.GlobalInitialization();
            return service;
        }

        private static (VehicleConfigurationParserService, ContextService) Parser(Mode mode, IConfiguration configuration = null)
        {
            var context = new ContextService(new BaseStudent(), new BaseInstructor());
            var parser = new VehicleConfigurationParserService(context, configuration ?? Fake.Of<IConfiguration>(),
                new SimulatorModes { Mode = mode }, Database(), new ServiceHelper());
            return (parser, context);
        }

        [Fact]
        public void DatabaseKeepsOnlyVehiclesWhoseKeyIsAMenuKey()
        {
            var database = Database();

            Assert.True(database.IsServiceReady);
            Assert.Equal(new[] { "MICROBUS", "RIGID_TRUCK" }, database.UserVehicles.ConvertAll(v => v.MenuKey));
            Assert.Null(database.GetByMenuKey("PROTOTYPE"));
            var truck = database.GetByMenuKey("RIGID_TRUCK");
            Assert.Equal("Truck", truck.MotorVehicle.MotorVehicle.name);
            Assert.Equal("Tanker", Assert.Single(truck.Trailers).Trailer.name);
            Assert.Same(truck, database.GetById(1));
        }

        [Fact]
        public void ExerciseParametersBecomeTheSettingsOfTheVehicleAndItsTrailersOnceValidated()
        {
            var (parser, context) = Parser(Mode.Simulation);
            var ready = 0;
            parser.OnServiceReady += service => ready++;

            parser.InitializeInScene(null);
            Assert.Equal(0, ready);
            context.ValidateParameters(new Dictionary<string, string>
            {
                ["VEHICLE_TYPE"] = "RIGID_TRUCK", ["TRANSMISSION_TYPE"] = "MANUAL", ["CHARGE_TYPE"] = "DANGEROUS_LIQUID",
                ["POSITION_CHARGE"] = "BACK", ["VERT_POSITION_CHARGE"] = "TOP", ["CHARGE_VISCOSITY"] = "HIGH",
                ["WEIGHT_CHARGE"] = "75.5", ["ABS"] = "DEACTIVATE", ["CRUISE_SPEED"] = "ACTIVATE", ["WIND_INTENSITY"] = "HIGH",
            });

            Assert.Equal(1, ready);
            Assert.Equal(1, parser.TrailerCount);
            var trailer = Assert.Single(parser.TrailersCreationSettings);
            foreach (var settings in new[] { parser.MotorVehicleParsedSettings, trailer })
            {
                Assert.Equal((VehiclePhysics.Gearbox.Type.Manual, Skin.Dangerous), (settings.gearboxType, settings.skin));
                Assert.Equal((Cargo.LoadPosition.Inferior, Cargo.LoadPosition.Superior, Cargo.LoadPosition.Middle),
                    (settings.longitudinalLoadPosition, settings.verticalLoadPosition, settings.lateralLoadPosition));
                Assert.Equal((Cargo.ViscosityMode.High, 75.5f), (settings.viscosity, settings.loadPercentage));
                Assert.Equal((false, true, true, true, false), (settings.abs, settings.esp, settings.asr, settings.cruiseControl, settings.speedLimiter));
            }
            Assert.Equal((1, 0), (parser.MotorVehicleParsedSettings.id, trailer.id));
            Assert.Equal(("HIGH", "NORTH"), (parser.WindIntesity, parser.WindDirection));
        }

        [Fact]
        public void UnknownOrMissingParametersFallBackToTheFirstVehicleAndTheDefaults()
        {
            var (parser, context) = Parser(Mode.Simulation);
            context.ValidateParameters(new Dictionary<string, string>
            {
                ["VEHICLE_TYPE"] = "PROTOTYPE", ["TRANSMISSION_TYPE"] = "CVT", ["CHARGE_VISCOSITY"] = "SOLID", ["WEIGHT_CHARGE"] = "heavy",
                ["ESP"] = "YES", ["WIND_DIRECTION"] = "UP",
            });

            parser.InitializeInScene(null);

            var settings = parser.MotorVehicleParsedSettings;
            Assert.Equal(0, settings.id);
            Assert.Empty(parser.TrailersCreationSettings);
            Assert.Equal((VehiclePhysics.Gearbox.Type.Automatic, Skin.Default, Cargo.ViscosityMode.Low, 0f),
                (settings.gearboxType, settings.skin, settings.viscosity, settings.loadPercentage));
            Assert.Equal((Cargo.LoadPosition.Middle, Cargo.LoadPosition.Inferior, Cargo.LoadPosition.Middle),
                (settings.longitudinalLoadPosition, settings.verticalLoadPosition, settings.lateralLoadPosition));
            Assert.Equal((true, true, true, false, false), (settings.esp, settings.asr, settings.abs, settings.parkingSensor, settings.chains));
            Assert.Equal(("NONE", "NORTH", "SELF"), (parser.WindIntesity, parser.WindDirection, parser.WindSpace));
        }

        // On the instructor station (PI) the vehicle and transmission come from the product's instructor settings.
        [Fact]
        public void InstructorStationTakesVehicleAndTransmissionFromTheProduct()
        {
            var configuration = Fake.Of<IConfiguration>();
            Fake.Of(configuration).Returns["get_ConfigurationInstructor"] = new ConfigInstructor("RIGID_TRUCK", "MANUAL", "NONE");
            var (parser, context) = Parser(Mode.Instructor, configuration);
            context.ValidateParameters(new Dictionary<string, string> { ["VEHICLE_TYPE"] = "MICROBUS", ["TRANSMISSION_TYPE"] = "AUTOMATIC" });

            parser.InitializeInScene(null);

            Assert.Equal(1, parser.MotorVehicleParsedSettings.id);
            Assert.Equal(VehiclePhysics.Gearbox.Type.Manual, parser.MotorVehicleParsedSettings.gearboxType);
            Assert.Equal(1, parser.TrailerCount);
        }
    }
}
