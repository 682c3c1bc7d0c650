/*
 * Keeps a name-to-EntityItem registry that EntityItem's Awake fills and its OnDestroy empties;
 * lookups return the GameObject. A copy's name drops "(Clone)", so the copy overwrites its
 * prefab's entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DltFramework
{
    /// <summary>Entities by name; a copy made by Instantiate goes by its prefab's name, without "(Clone)".</summary>
    public class EntityFrameComponent : FrameComponent<EntityFrameComponent>
    {
        private readonly Dictionary<string, EntityItem> _entities = new Dictionary<string, EntityItem>();

        public void AddEntity(EntityItem entity) => _entities[EntityName(entity)] = entity;

        public void RemoveEntity(EntityItem entity)
        {
            // Deletes the entry only while it still points at the leaving item, so destroying a
            // replaced item keeps its successor.
            if (_entities.TryGetValue(EntityName(entity), out EntityItem registered) && registered == entity)
            {
                _entities.Remove(EntityName(entity));
            }
        }

        /// <summary>
        /// An unknown name throws KeyNotFoundException.
        /// </summary>
        public GameObject GetEntity(string entityName) => _entities[entityName].gameObject;

        public void DisplayEntity(bool display, string entityName) => GetEntity(entityName).SetActive(display);

        private static string EntityName(EntityItem entity) => entity.gameObject.name.Replace("(Clone)", "");
    }
}
