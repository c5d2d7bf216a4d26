namespace TellaDor.Services.Audio
{
    // The Wwise names the audio managers post and set, by kind. A switch, state or auxiliary send is named
    // Group_Value, split at its last underscore.
    public static class AudioConstants
    {
        public static class Event
        {
            public static readonly AudioID Air_Brake = new AudioID("Air_Brake");
            public static readonly AudioID Amb1_On = new AudioID("Amb1_On");
            public static readonly AudioID Aquaplaning = new AudioID("Aquaplaning");
            public static readonly AudioID Arm_Pull_On = new AudioID("Arm_Pull_On");
            public static readonly AudioID Arm_Push_On = new AudioID("Arm_Push_On");
            public static readonly AudioID Belt_On = new AudioID("Belt_On");
            public static readonly AudioID Blind_Sensor_Off = new AudioID("Blind_Sensor_Off");
            public static readonly AudioID Blind_Sensor_On = new AudioID("Blind_Sensor_On");
            public static readonly AudioID Blowout = new AudioID("Blowout");
            public static readonly AudioID Blowout_Off = new AudioID("Blowout_Off");
            public static readonly AudioID Bus_Entities = new AudioID("Bus_Entities");
            public static readonly AudioID Byke_Entities = new AudioID("Byke_Entities");
            public static readonly AudioID Calado = new AudioID("Calado");
            public static readonly AudioID Car_Entities = new AudioID("Car_Entities");
            public static readonly AudioID Chains_Off = new AudioID("Chains_Off");
            public static readonly AudioID Chains_On = new AudioID("Chains_On");
            public static readonly AudioID Collision = new AudioID("Collision");
            public static readonly AudioID Collision_Hard = new AudioID("Collision_Hard");
            public static readonly AudioID Collision_Low = new AudioID("Collision_Low");
            public static readonly AudioID Collision_Mid = new AudioID("Collision_Mid");
            public static readonly AudioID Contacto = new AudioID("Contacto");
            public static readonly AudioID Cough = new AudioID("Cough");
            public static readonly AudioID Crossing_Train = new AudioID("Crossing_Train");
            public static readonly AudioID Crowd_Bus_In = new AudioID("Crowd_Bus_In");
            public static readonly AudioID Drop_Earth_Off = new AudioID("Drop_Earth_Off");
            public static readonly AudioID Drop_Earth_On = new AudioID("Drop_Earth_On");
            public static readonly AudioID Encendido_On = new AudioID("Encendido_On");
            public static readonly AudioID Entrance_Ramp = new AudioID("Entrance_Ramp");
            public static readonly AudioID Forest_Off = new AudioID("Forest_Off");
            public static readonly AudioID Forest_On = new AudioID("Forest_On");
            public static readonly AudioID Fork_Movement_DOWN = new AudioID("Fork_Movement_DOWN");
            public static readonly AudioID Fork_Movement_L = new AudioID("Fork_Movement_L");
            public static readonly AudioID Fork_Movement_Pitch_DOWN = new AudioID("Fork_Movement_Pitch_DOWN");
            public static readonly AudioID Fork_Movement_Pitch_UP = new AudioID("Fork_Movement_Pitch_UP");
            public static readonly AudioID Fork_Movement_R = new AudioID("Fork_Movement_R");
            public static readonly AudioID Fork_Movement_UP = new AudioID("Fork_Movement_UP");
            public static readonly AudioID Fork_Slide_Off = new AudioID("Fork_Slide_Off");
            public static readonly AudioID Fork_Slide_On = new AudioID("Fork_Slide_On");
            public static readonly AudioID Gear = new AudioID("Gear");
            public static readonly AudioID Gear_Grinds = new AudioID("Gear_Grinds");
            public static readonly AudioID Hit_Fork = new AudioID("Hit_Fork");
            public static readonly AudioID Horn_Off = new AudioID("Horn_Off");
            public static readonly AudioID Horn_On = new AudioID("Horn_On");
            public static readonly AudioID Indicadores_Off = new AudioID("Indicadores_Off");
            public static readonly AudioID Indicadores_On = new AudioID("Indicadores_On");
            public static readonly AudioID Interior_Off = new AudioID("Interior_Off");
            public static readonly AudioID Interior_On = new AudioID("Interior_On");
            public static readonly AudioID Interior_Velocity = new AudioID("Interior_Velocity");
            public static readonly AudioID Intermittent_Off = new AudioID("Intermittent_Off");
            public static readonly AudioID Intermittent_On = new AudioID("Intermittent_On");
            public static readonly AudioID Joint_In = new AudioID("Joint_In");
            public static readonly AudioID Joint_Out = new AudioID("Joint_Out");
            public static readonly AudioID Lightning = new AudioID("Lightning");
            public static readonly AudioID Marcha_In = new AudioID("Marcha_In");
            public static readonly AudioID Moto_Entities = new AudioID("Moto_Entities");
            public static readonly AudioID Motor_In = new AudioID("Motor_In");
            public static readonly AudioID Motor_In_4x4 = new AudioID("Motor_In_4x4");
            public static readonly AudioID Motor_Off = new AudioID("Motor_Off");
            public static readonly AudioID Motor_Off_4x4 = new AudioID("Motor_Off_4x4");
            public static readonly AudioID Motor_On = new AudioID("Motor_On");
            public static readonly AudioID Motor_On_4x4 = new AudioID("Motor_On_4x4");
            public static readonly AudioID Motor_Out = new AudioID("Motor_Out");
            public static readonly AudioID None = new AudioID("None");
            public static readonly AudioID On_Surface_Wind = new AudioID("On_Surface_Wind");
            public static readonly AudioID Piloto_Error = new AudioID("Piloto_Error");
            public static readonly AudioID Retarder_On = new AudioID("Retarder_On");
            public static readonly AudioID Reverse_Off = new AudioID("Reverse_Off");
            public static readonly AudioID Reverse_On = new AudioID("Reverse_On");
            public static readonly AudioID Rolling_On = new AudioID("Rolling_On");
            public static readonly AudioID SholveArm_Stop = new AudioID("SholveArm_Stop");
            public static readonly AudioID Sholve_On_Pull = new AudioID("Sholve_On_Pull");
            public static readonly AudioID Sholve_On_Push = new AudioID("Sholve_On_Push");
            public static readonly AudioID Siren_On = new AudioID("Siren_On");
            public static readonly AudioID Skid_Off = new AudioID("Skid_Off");
            public static readonly AudioID Skid_On = new AudioID("Skid_On");
            public static readonly AudioID Snowplough_Off = new AudioID("Snowplough_Off");
            public static readonly AudioID Snowplough_On = new AudioID("Snowplough_On");
            public static readonly AudioID Speedlimitwarning = new AudioID("Speedlimitwarning");
            public static readonly AudioID Stabilizer_Off = new AudioID("Stabilizer_Off");
            public static readonly AudioID Stabilizer_On = new AudioID("Stabilizer_On");
            public static readonly AudioID T_Lights_On = new AudioID("T_Lights_On");
            public static readonly AudioID Telephone = new AudioID("Telephone");
            public static readonly AudioID Ticket_Validation = new AudioID("Ticket_Validation");
            public static readonly AudioID Van_Entities = new AudioID("Van_Entities");
            public static readonly AudioID Weather_Off = new AudioID("Weather_Off");
            public static readonly AudioID Weather_On = new AudioID("Weather_On");
            public static readonly AudioID Wind_On = new AudioID("Wind_On");
            public static readonly AudioID Wiper_Washer_On = new AudioID("Wiper_Washer_On");
        }

        public static class Parameters
        {
            public static readonly AudioID Aquaplaning = new AudioID("Aquaplaning");
            public static readonly AudioID Crowd_Intensity_Bus_In = new AudioID("Crowd_Intensity_Bus_In");
            public static readonly AudioID RPM_4x4 = new AudioID("RPM_4x4");
            public static readonly AudioID RPM_Entities = new AudioID("RPM_Entities");
            public static readonly AudioID Rpm = new AudioID("Rpm");
            public static readonly AudioID Skid_Direction = new AudioID("Skid_Direction");
            public static readonly AudioID Tilt = new AudioID("Tilt");
            public static readonly AudioID Velocidad = new AudioID("Velocidad");
            public static readonly AudioID Velocity = new AudioID("Velocity");
            public static readonly AudioID Wind = new AudioID("Wind");
        }

        public static class State
        {
            public static readonly AudioGroupID Retarder_Position0 = new AudioGroupID("Position0", "Retarder");
            public static readonly AudioGroupID Retarder_Position1 = new AudioGroupID("Position1", "Retarder");
            public static readonly AudioGroupID Retarder_Position2 = new AudioGroupID("Position2", "Retarder");
            public static readonly AudioGroupID Retarder_Position3 = new AudioGroupID("Position3", "Retarder");
            public static readonly AudioGroupID Retarder_Position4 = new AudioGroupID("Position4", "Retarder");
            public static readonly AudioGroupID Retarder_Position5 = new AudioGroupID("Position5", "Retarder");
            public static readonly AudioGroupID Tunnel_In = new AudioGroupID("In", "Tunnel");
            public static readonly AudioGroupID Tunnel_Out = new AudioGroupID("Out", "Tunnel");
        }

        public static class Switch
        {
            public static readonly AudioGroupID Collision_Material_Box = new AudioGroupID("Box", "Collision_Material");
            public static readonly AudioGroupID Collision_Material_Can = new AudioGroupID("Can", "Collision_Material");
            public static readonly AudioGroupID Collision_Material_Concrete = new AudioGroupID("Concrete", "Collision_Material");
            public static readonly AudioGroupID Collision_Material_Container = new AudioGroupID("Container", "Collision_Material");
            public static readonly AudioGroupID Collision_Material_Shelving = new AudioGroupID("Shelving", "Collision_Material");
            public static readonly AudioGroupID Collisions_Materials_Concrete = new AudioGroupID("Concrete", "Collisions_Materials");
            public static readonly AudioGroupID Collisions_Materials_Meat = new AudioGroupID("Meat", "Collisions_Materials");
            public static readonly AudioGroupID Collisions_Materials_Metal = new AudioGroupID("Metal", "Collisions_Materials");
            public static readonly AudioGroupID Collisions_Materials_No_Material = new AudioGroupID("Material", "Collisions_Materials_No");
            public static readonly AudioGroupID Collisions_Materials_Plastic = new AudioGroupID("Plastic", "Collisions_Materials");
            public static readonly AudioGroupID Collisions_Materials_Wood = new AudioGroupID("Wood", "Collisions_Materials");
            public static readonly AudioGroupID Forest_Day = new AudioGroupID("Day", "Forest");
            public static readonly AudioGroupID Forest_Night = new AudioGroupID("Night", "Forest");
            public static readonly AudioGroupID None_ = new AudioGroupID("", "None");
            public static readonly AudioGroupID Rodadura_Rodadura_Asfalto = new AudioGroupID("Asfalto", "Rodadura_Rodadura");
            public static readonly AudioGroupID Rodadura_Rodadura_Hierba = new AudioGroupID("Hierba", "Rodadura_Rodadura");
            public static readonly AudioGroupID Rodadura_Rodadura_Tierra = new AudioGroupID("Tierra", "Rodadura_Rodadura");
            public static readonly AudioGroupID Rolling_Asphalt = new AudioGroupID("Asphalt", "Rolling");
            public static readonly AudioGroupID Rolling_Bad_Asphalt = new AudioGroupID("Asphalt", "Rolling_Bad");
            public static readonly AudioGroupID Rolling_Earth = new AudioGroupID("Earth", "Rolling");
            public static readonly AudioGroupID Rolling_Frozen = new AudioGroupID("Frozen", "Rolling");
            public static readonly AudioGroupID Rolling_Grass = new AudioGroupID("Grass", "Rolling");
            public static readonly AudioGroupID Rolling_Oil = new AudioGroupID("Oil", "Rolling");
            public static readonly AudioGroupID Rolling_Water = new AudioGroupID("Water", "Rolling");
            public static readonly AudioGroupID Sirens_Ambulance = new AudioGroupID("Ambulance", "Sirens");
            public static readonly AudioGroupID Sirens_Fire = new AudioGroupID("Fire", "Sirens");
            public static readonly AudioGroupID Sirens_Police = new AudioGroupID("Police", "Sirens");
            public static readonly AudioGroupID Skid_Off_Skid_Off_Dry = new AudioGroupID("Dry", "Skid_Off_Skid_Off");
            public static readonly AudioGroupID Skid_Off_Skid_Off_Earth = new AudioGroupID("Earth", "Skid_Off_Skid_Off");
            public static readonly AudioGroupID Skid_Off_Skid_Off_Wet = new AudioGroupID("Wet", "Skid_Off_Skid_Off");
            public static readonly AudioGroupID Skid_Skid_Asfalto = new AudioGroupID("Asfalto", "Skid_Skid");
            public static readonly AudioGroupID Skid_Skid_Hierba = new AudioGroupID("Hierba", "Skid_Skid");
            public static readonly AudioGroupID Skid_Skid_Tierra = new AudioGroupID("Tierra", "Skid_Skid");
            public static readonly AudioGroupID Skid_Surface_Skid_Bad_Asphalt = new AudioGroupID("Asphalt", "Skid_Surface_Skid_Bad");
            public static readonly AudioGroupID Skid_Surface_Skid_Dry = new AudioGroupID("Dry", "Skid_Surface_Skid");
            public static readonly AudioGroupID Skid_Surface_Skid_Earth = new AudioGroupID("Earth", "Skid_Surface_Skid");
            public static readonly AudioGroupID Skid_Surface_Skid_Frozen = new AudioGroupID("Frozen", "Skid_Surface_Skid");
            public static readonly AudioGroupID Skid_Surface_Skid_Grass = new AudioGroupID("Grass", "Skid_Surface_Skid");
            public static readonly AudioGroupID Skid_Surface_Skid_Oil = new AudioGroupID("Oil", "Skid_Surface_Skid");
            public static readonly AudioGroupID Skid_Surface_Skid_Wet = new AudioGroupID("Wet", "Skid_Surface_Skid");
            public static readonly AudioGroupID Traffic_Lights_Green = new AudioGroupID("Green", "Traffic_Lights");
            public static readonly AudioGroupID Traffic_Lights_Red = new AudioGroupID("Red", "Traffic_Lights");
            public static readonly AudioGroupID Velocity_Entities_High = new AudioGroupID("High", "Velocity_Entities");
            public static readonly AudioGroupID Velocity_Entities_Idle = new AudioGroupID("Idle", "Velocity_Entities");
            public static readonly AudioGroupID Velocity_Entities_Low = new AudioGroupID("Low", "Velocity_Entities");
            public static readonly AudioGroupID Velocity_Entities_Mid = new AudioGroupID("Mid", "Velocity_Entities");
            public static readonly AudioGroupID Weather_Hail_High = new AudioGroupID("High", "Weather_Hail");
            public static readonly AudioGroupID Weather_Hail_Low = new AudioGroupID("Low", "Weather_Hail");
            public static readonly AudioGroupID Weather_Hail_Mid = new AudioGroupID("Mid", "Weather_Hail");
            public static readonly AudioGroupID Weather_Rain_High = new AudioGroupID("High", "Weather_Rain");
            public static readonly AudioGroupID Weather_Rain_Low = new AudioGroupID("Low", "Weather_Rain");
            public static readonly AudioGroupID Weather_Rain_Mid = new AudioGroupID("Mid", "Weather_Rain");
            public static readonly AudioGroupID Weather_Snow_High = new AudioGroupID("High", "Weather_Snow");
            public static readonly AudioGroupID Weather_Snow_Low = new AudioGroupID("Low", "Weather_Snow");
            public static readonly AudioGroupID Weather_Snow_Mid = new AudioGroupID("Mid", "Weather_Snow");
            public static readonly AudioGroupID Wind_High_Wind = new AudioGroupID("Wind", "Wind_High");
            public static readonly AudioGroupID Wind_Low_Wind = new AudioGroupID("Wind", "Wind_Low");
            public static readonly AudioGroupID Wind_Mid_Wind = new AudioGroupID("Wind", "Wind_Mid");
            public static readonly AudioGroupID Wiper_Washer_Velocity_1 = new AudioGroupID("1", "Wiper_Washer_Velocity");
            public static readonly AudioGroupID Wiper_Washer_Velocity_2 = new AudioGroupID("2", "Wiper_Washer_Velocity");
            public static readonly AudioGroupID Wiper_Washer_Velocity_3 = new AudioGroupID("3", "Wiper_Washer_Velocity");
        }

        public static class AuxiliarySends
        {
            public static readonly AudioGroupID Reverb_Container = new AudioGroupID("Container", "Reverb");
            public static readonly AudioGroupID Reverb_Room = new AudioGroupID("Room", "Reverb");
        }
    }
}
