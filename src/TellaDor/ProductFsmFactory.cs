using TellaDor.Configuration;
using UnityEngine;

// The project's maker of the product's simulator PlayMaker FSM: the Resources prefab named by the product model,
// instantiated once and kept across scenes; later calls answer the live instance.
namespace TellaDor.Services
{
    public class ProductFsmFactory
    {
        private readonly IConfiguration configuration;
        private GameObject simulatorFsm;

        public ProductFsmFactory(IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        public GameObject CreateSimulatorFsm()
        {
            if (ObjectUtil.IsNull(simulatorFsm))
            {
                GameObject prefab = Resources.Load<GameObject>(configuration.ProductModel.ProductSimulatorFsmPrefabName);
                simulatorFsm = Object.Instantiate(prefab);
                Object.DontDestroyOnLoad(simulatorFsm);
            }
            return simulatorFsm;
        }
    }
}
