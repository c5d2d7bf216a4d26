// Paints the user vehicle's 3D model: applies the color masks of every material descriptor in the model.
using System.Collections.Generic;
using System.Linq;
using TellaDor.Graphics;
using TellaDor.SimulatorModes;
using UnityEngine;

namespace TellaDor.Vehicles
{
    public class ColorMaskHandler
    {
        private readonly List<MaterialCreator> creators;

        public ColorMaskHandler(GameObject model3D)
        {
            creators = model3D.GetComponentsInChildren<MaterialDescriptor>(true)
                .Select(MaterialCreator.CreateWithDescriptor)
                .Where(creator => creator != null)
                .ToList();
        }

        public void Create()
        {
            foreach (var creator in creators)
                creator.CreateGOs(Mode.Simulation);
        }
    }
}
