// Stand-in for the host program's API (Digi21.DigiNG.IO), which can't be had here: a drawing
// file held in memory.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Digi21.DigiNG.Entities;

namespace Digi21.DigiNG.IO
{
    public interface IReadOnlyDrawingFile : IEnumerable<Entity>
    {
        /// <summary>
        /// Registro de base de datos de la entidad: tabla (un código) → campo → valor.
        /// </summary>
        Dictionary<string, Dictionary<string, object>> get_DatabaseAttributes(Entity entity);
    }

    public interface IDrawingFile : IReadOnlyDrawingFile
    {
        void Add(Entity entity);
        void Add(IEnumerable<Entity> entities);
        void Delete(Entity entity);
        void Delete(IEnumerable<Entity> entities);
        bool Contains(Entity entity);
    }

    public class MemoryDrawingFile : IDrawingFile
    {
        private readonly List<Entity> entidades = new List<Entity>();
        private readonly Dictionary<Entity, Dictionary<string, Dictionary<string, object>>> atributos =
            new Dictionary<Entity, Dictionary<string, Dictionary<string, object>>>();

        public void Add(Entity entity) => entidades.Add(entity);

        // La secuencia puede leer este mismo fichero: se copia antes de añadir.
        public void Add(IEnumerable<Entity> entities) => entidades.AddRange(entities.ToList());

        // La entidad queda en el fichero, marcada como eliminada.
        public void Delete(Entity entity) => entity.Deleted = true;

        public void Delete(IEnumerable<Entity> entities)
        {
            foreach (var entidad in entities)
                Delete(entidad);
        }

        public bool Contains(Entity entity) => entidades.Contains(entity);

        public Dictionary<string, Dictionary<string, object>> get_DatabaseAttributes(Entity entity)
        {
            if (!atributos.ContainsKey(entity))
                atributos[entity] = new Dictionary<string, Dictionary<string, object>>();
            return atributos[entity];
        }

        public IEnumerator<Entity> GetEnumerator() => entidades.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
