// Stand-in for the host program's API (Digi21.DigiNG.Entities), which can't be had here: the
// entities of a drawing with the members that the plug-in calls.
using System.Collections.Generic;
using Digi21.Math;

namespace Digi21.DigiNG.Entities
{
    /// <summary>
    /// Código de una entidad. Dos códigos son iguales cuando lo son sus nombres.
    /// </summary>
    public class Code
    {
        public Code(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override bool Equals(object obj) => obj is Code código && código.Name == Name;
        public override int GetHashCode() => Name == null ? 0 : Name.GetHashCode();
    }

    public abstract class Entity
    {
        public List<Code> Codes { get; private set; } = new List<Code>();

        /// <summary>
        /// Eliminada del fichero de dibujo (sigue en él, marcada).
        /// </summary>
        public bool Deleted { get; internal set; }

        /// <summary>
        /// Centro de la ventana de la entidad.
        /// </summary>
        public Point3D Center
        {
            get
            {
                var ventana = new Window2D(this);
                return new Point3D((ventana.XMin + ventana.XMax) / 2, (ventana.YMin + ventana.YMax) / 2, 0);
            }
        }

        /// <summary>
        /// Copia no eliminada de la entidad, con su propia lista de códigos.
        /// </summary>
        public Entity Clone() => CreaCopia();

        protected virtual Entity CreaCopia()
        {
            var copia = (Entity)MemberwiseClone();
            copia.Codes = new List<Code>(Codes);
            copia.Deleted = false;
            return copia;
        }
    }

    public abstract class ReadOnlyLine : Entity
    {
        public List<Point3D> Points { get; private set; } = new List<Point3D>();

        public new Line Clone() => (Line)CreaCopia();

        protected override Entity CreaCopia()
        {
            var copia = (ReadOnlyLine)base.CreaCopia();
            copia.Points = new List<Point3D>(Points);
            return copia;
        }
    }

    public class Line : ReadOnlyLine
    {
        public Line(IEnumerable<Code> codes)
        {
            Codes.AddRange(codes);
        }
    }

    public abstract class ReadOnlyText : Entity
    {
        public string Txt { get; protected set; } = "";
        public Point3D Coordinate { get; protected set; }
        public double TextHeight { get; protected set; }
        public int Justification { get; protected set; }
    }

    public class Text : ReadOnlyText
    {
        public Text(Code code)
        {
            Codes.Add(code);
        }

        public Text(IEnumerable<Code> codes)
        {
            Codes.AddRange(codes);
        }

        public new string Txt { get => base.Txt; set => base.Txt = value; }
        public new Point3D Coordinate { get => base.Coordinate; set => base.Coordinate = value; }
        public new double TextHeight { get => base.TextHeight; set => base.TextHeight = value; }
        public new int Justification { get => base.Justification; set => base.Justification = value; }
    }

    public enum PointPosition
    {
        PointIn,
        PointOnBorder,
        PointOut
    }
}
