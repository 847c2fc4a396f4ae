using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace BrilaRix.Model
{
    /// <summary>
    /// Size entity, used to modeling a rectangle
    /// </summary>
    [Serializable]
    public class Size : RuntimeEntity, INotifyPropertyChanged
    {
        /// <summary>
        /// Width
        /// </summary>
        [JsonProperty("width")]
        [XmlAttribute("width")]
        public virtual float Width
        {
            get { return _width; }
            set
            {
                if (_width == value)
                {
                    return;
                }
                _width = value;
                OnPropertyChanged(nameof(Width));
            }
        }

        /// <summary>
        /// Height
        /// </summary>
        [JsonProperty("height")]
        [XmlAttribute("height")]
        public virtual float Height
        {
            get { return _height; }
            set
            {
                if (_height == value)
                {
                    return;
                }
                _height = value;
                OnPropertyChanged(nameof(Height));
            }
        }

        /// <summary>
        /// Constructor function 1
        /// </summary>
        public Size()
        {

        }

        public Size(Size size)
        {
            Width = size.Width;
            Height = size.Height;
        }

        #region Overrides of Object

        /// <summary>
        /// ToString methd
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return $"{{T: \"Size\", Width: {Width}, Height: {Height}, RuntimeId: \"{RuntimeId}\", Error: \"{Error}\"}}";
        }
        #endregion
        #region Equality members

        /// <summary>
        /// Test the object is equal to current object or not
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        protected bool Equals(Size other)
        {
            return Width.Equals(other.Width) && Height.Equals(other.Height);
        }

        /// <summary>
        /// Test the object is equal to current object or not
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((Size) obj);
        }

        /// <summary>
        /// Get hash code
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            unchecked
            {
                return (Width.GetHashCode()*397) ^ Height.GetHashCode();
            }
        }

        #endregion

        /// <summary>
        /// Width
        /// </summary>
        private float _width;
        /// <summary>
        /// Height
        /// </summary>
        private float _height;

        /// <summary>
        /// Clone size
        /// </summary>
        /// <returns></returns>
        public Size Clone()
        {
            return (Size)MemberwiseClone();
        }

        #region implement interface INotifyPropertyChanged

        /// <summary>
        /// PropertyChanged event handler
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnPropertyChanged
        /// </summary>
        /// <param name="propertyName"></param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
