using System.Collections.Generic;
using UnityEngine;

// The project's tree culling: every tree group of the scene (GameObjectGroup) is a bounding sphere in a culling group
// per driving camera and per rear-view mirror; a group's trees are shown while any of those cameras sees its sphere.
namespace FENVENIA.TreeSystem
{
    public class TreeSystemController : MonoBehaviour
    {
        private GameObjectGroup[] groups = new GameObjectGroup[0];
        private BoundingSphere[] spheres = new BoundingSphere[0];
        private readonly List<CullingGroup> cullingGroups = new List<CullingGroup>();
        private readonly List<HashSet<int>> visibleBy = new List<HashSet<int>>();

        public void Init()
        {
            groups = FindObjectsOfType<GameObjectGroup>();
            spheres = new BoundingSphere[groups.Length];
            for (int i = 0; i < groups.Length; i++)
                spheres[i] = new BoundingSphere(groups[i].CenterOfGroup(), groups[i].MinRadius());
        }

        public void SetCullingGroupForCamera(Camera camera)
        {
            AddCullingGroup(camera);
        }

        public void SetCullingGroupForRearview(Camera camera)
        {
            AddCullingGroup(camera);
        }

        // Drops every culling group; unless the trees are kept as they are, all of them are shown again.
        public void ClearSystem(bool keepTrees = false)
        {
            foreach (CullingGroup group in cullingGroups)
                group.Dispose();
            cullingGroups.Clear();
            visibleBy.Clear();

            if (keepTrees)
                return;
            for (int i = 0; i < groups.Length; i++)
                SetGroupVisible(i, true);
        }

        private void AddCullingGroup(Camera camera)
        {
            int groupIndex = cullingGroups.Count;
            CullingGroup group = new CullingGroup { targetCamera = camera };
            group.SetBoundingSpheres(spheres);
            group.SetBoundingSphereCount(spheres.Length);
            group.onStateChanged = e => OnStateChanged(groupIndex, e);
            cullingGroups.Add(group);
            visibleBy.Add(new HashSet<int>());
        }

        private void OnStateChanged(int groupIndex, CullingGroupEvent e)
        {
            if (groupIndex >= visibleBy.Count)
                return;
            if (e.isVisible)
                visibleBy[groupIndex].Add(e.index);
            else
                visibleBy[groupIndex].Remove(e.index);

            bool visible = false;
            foreach (HashSet<int> seen in visibleBy)
            {
                if (seen.Contains(e.index))
                {
                    visible = true;
                    break;
                }
            }
            SetGroupVisible(e.index, visible);
        }

        private void SetGroupVisible(int index, bool visible)
        {
            if (index < 0 || index >= groups.Length || groups[index] == null)
                return;
            foreach (GameObject tree in groups[index].gos)
            {
                if (tree != null)
                    tree.SetActive(visible);
            }
        }

        private void OnDestroy()
        {
            ClearSystem(true);
        }
    }
}
