/*
 * Keeps a colour in one of two forms: the RGB fields, or the HSV fields while _hsvSet is true. The
 * other form is computed on demand through HSVConverter. Setting a red, green, blue, cyan, magenta
 * or yellow component converts a held HSV colour into the RGB fields and switches to RGB. Setting
 * hue, saturation or value reads the current HSV, converting from RGB if needed, and switches to
 * HSV. Colour-wheel selections sit beside the colour in a case-insensitive dictionary and take
 * part in equality, cloning and serialization. The text form and the managed tree store only the
 * active form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.Resource.Serializer;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// The colour value of a colour property. It is held either as RGB (0..255 each) or, once a
    /// hue, saturation or value was set, as HSV (hue 0..360, saturation and value 0..1); the other
    /// form is computed from it. Cyan, magenta and yellow are 255 minus red, green and blue.
    /// Sub-values whose names start with COLORWHEEL_SUB_NAME hold the selections of colour wheels.
    /// </summary>
    [Serializable]
    public class LumosColor : ILumosValue, IFormattable, IResourceSerializerSupport {
        public const string COLORWHEEL_SUB_NAME = "Colorwheel";
        private const string HSV_PREFIX = "hsv:";

        /// <summary>
        /// Only the field group selected by _hsvSet is meaningful; the other group may hold stale
        /// numbers.
        /// </summary>
        private double _red, _green, _blue;
        private double _hue, _saturation, _value;
        private bool _hsvSet;
        /// <summary>
        /// Keys compare case-insensitively, so "Colorwheel1" and "COLORWHEEL1" name the same entry.
        /// </summary>
        private Dictionary<string, object> _wheels = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);

        public LumosColor() {
        }

        /// <summary>
        /// Out-of-range channels are clamped, e.g. 300 becomes 255 and -5 becomes 0; the colour
        /// starts in RGB form.
        /// </summary>
        public LumosColor(double red, double green, double blue) {
            _red = LumosTools.Limit(red, 0, 255);
            _green = LumosTools.Limit(green, 0, 255);
            _blue = LumosTools.Limit(blue, 0, 255);
        }

        public bool IsHSVColorSet => _hsvSet;

        public double Red { get => rgb(0); set => setRGB(0, value); }
        public double Green { get => rgb(1); set => setRGB(1, value); }
        public double Blue { get => rgb(2); set => setRGB(2, value); }
        /// <summary>
        /// The CMY components are derived, so setting Cyan to 55 stores Red 200 and, like any RGB
        /// setter, leaves the HSV form.
        /// </summary>
        public double Cyan { get => 255 - Red; set => Red = 255 - value; }
        public double Magenta { get => 255 - Green; set => Green = 255 - value; }
        public double Yellow { get => 255 - Blue; set => Blue = 255 - value; }

        /// <summary>
        /// Hue is wrapped into 0..360 (370 stores 10, -30 stores 330) and saturation and value are
        /// clamped to 0..1. Each setter keeps the other two HSV components as they currently read.
        /// </summary>
        public double Hue { get => hsv().H; set => setHSV(trimHue(value), null, null); }
        public double Saturation { get => hsv().S; set => setHSV(null, LumosTools.Limit(value, 0, 1), null); }
        public double Value { get => hsv().V; set => setHSV(null, null, LumosTools.Limit(value, 0, 1)); }

        public Color ColorValue {
            get {
                // In HSV form every channel getter converts on its own, so this runs the
                // conversion three times.
                return Color.FromArgb(toByte(Red), toByte(Green), toByte(Blue));
            }
        }

        // wraps a hue into 0..360 like ColorTools.TrimHue
        private static double trimHue(double h) => h > 360 ? h % 360 : h < 0 ? 360 + h % 360 : h;

        /// <summary>
        /// Rounds halves away from zero, so 127.5 becomes 128, then clamps to 0..255.
        /// </summary>
        private static int toByte(double v) => LumosTools.Limit((int)Math.Round(v, MidpointRounding.AwayFromZero), 0, 255);

        private double rgb(int i) {
            if (_hsvSet) {
                RGB c = HSVConverter.HSVtoRGB(_hue, _saturation, _value);
                // The converter's channels are multiplied by 255 to reach the 0..255 range of the
                // RGB fields.
                return (double)(i == 0 ? c.R : i == 1 ? c.G : c.B) * 255;
            }
            return i == 0 ? _red : i == 1 ? _green : _blue;
        }

        private void setRGB(int i, double v) {
            if (_hsvSet) {
                // All three channels are read while _hsvSet is still true, because rgb() reads the
                // HSV fields only then. Clearing the flag first would return the stale RGB fields.
                _red = rgb(0);
                _green = rgb(1);
                _blue = rgb(2);
                _hsvSet = false;
            }
            // Only the named channel changes; the other two keep the values just converted.
            v = LumosTools.Limit(v, 0, 255);
            if (i == 0) _red = v;
            else if (i == 1) _green = v;
            else _blue = v;
        }

        private HSV hsv() {
            if (_hsvSet) return new HSV(_hue, _saturation, _value);
            // From RGB the HSV is derived through ColorValue, that is from channels rounded to
            // bytes, so a Red of 127.6 is treated as 128.
            return HSVConverter.ColortoHSV(ColorValue);
        }

        private void setHSV(double? h, double? s, double? v) {
            // The current HSV is taken before any field is written. Null arguments therefore keep
            // the components the colour showed before the call, even when it was in RGB form.
            HSV cur = hsv();
            _hue = h ?? cur.H;
            _saturation = s ?? cur.S;
            _value = v ?? cur.V;
            // The RGB fields are not updated and are ignored from here on.
            _hsvSet = true;
        }

        public static explicit operator LumosColor(Color c) {
            // Starts in RGB form; the alpha channel is dropped.
            return new LumosColor(c.R, c.G, c.B);
        }

        public static explicit operator Color(LumosColor c) => c.ColorValue;

        #region parse / format
        public override string ToString() => ToString(null, CultureInfo.InvariantCulture);

        /// <summary>
        /// "r;g;b" for an RGB colour, "hsv:h;s;v" for an HSV colour; the numbers are written with
        /// the format and the provider.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider) {
            if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture;
            // Example: hue 40, saturation 0.5 and value 1 with the invariant culture give
            // "hsv:40;0.5;1", and RGB 255,128,0 gives "255;128;0".
            if (_hsvSet)
                return HSV_PREFIX + string.Join(";", new[] { _hue, _saturation, _value }.Select(d => d.ToString(format, formatProvider)));
            return string.Join(";", new[] { _red, _green, _blue }.Select(d => d.ToString(format, formatProvider)));
        }

        /// <summary>
        /// Reads the form ToString writes; returns null for any other text.
        /// </summary>
        public static LumosColor FromString(string s, IFormatProvider provider) {
            if (string.IsNullOrWhiteSpace(s)) return null;
            s = s.Trim();
            // The prefix is matched in any case, and the colour returned is in the same form as
            // the text.
            bool isHSV = s.StartsWith(HSV_PREFIX, StringComparison.InvariantCultureIgnoreCase);
            if (isHSV) s = s.Substring(HSV_PREFIX.Length);

            string[] parts = s.Split(';');
            // Exactly three parts are needed, so "1;2" or "1;2;3;4" give null; each part must also
            // parse with the provider.
            if (parts.Length != 3) return null;
            double[] d = new double[3];
            for (int i = 0; i < 3; i++)
                if (!LumosTools.TryString2Double(parts[i].Trim(), out d[i], provider)) return null;

            if (isHSV) {
                // Saturation and value outside 0..1 are rejected rather than clamped, while the
                // hue is wrapped, so "hsv:400;0.5;1" gives hue 40.
                if (!d[1].Between(0, 1) || !d[2].Between(0, 1)) return null;
                LumosColor c = new LumosColor();
                c.setHSV(trimHue(d[0]), d[1], d[2]);
                return c;
            }
            // Any one channel outside 0..255 makes the whole text invalid.
            if (!d.All(v => v.Between(0, 255))) return null;
            return new LumosColor(d[0], d[1], d[2]);
        }
        #endregion

        public override bool Equals(object obj) {
            LumosColor o = obj as LumosColor;
            // Colours held in different forms never count as equal, even when they show the same
            // colour.
            if (o == null || o._hsvSet != _hsvSet) return false;
            bool same = _hsvSet
                ? o._hue == _hue && o._saturation == _saturation && o._value == _value
                : o._red == _red && o._green == _green && o._blue == _blue;
            // Wheel entries are matched by key, case-insensitively, and by object.Equals of the
            // stored values.
            return same && o._wheels.Count == _wheels.Count &&
                _wheels.All(w => o._wheels.TryGetValue(w.Key, out object v) && Equals(v, w.Value));
        }

        /// <summary>
        /// Hashes the rounded displayed colour, which agrees with Equals because equal colours hold
        /// the same fields.
        /// </summary>
        public override int GetHashCode() => ColorValue.ToArgb();

        #region ILumosValue
        public bool EqualsBaseValue(ILumosValue other) => Equals(other);

        public bool SetBaseValue(ILumosValue baseValue) {
            LumosColor o = baseValue as LumosColor;
            if (o == null) return false;
            // Copies the form, both field groups and the wheel selections.
            copyFrom(o);
            return true;
        }

        private void copyFrom(LumosColor o) {
            _red = o._red; _green = o._green; _blue = o._blue;
            _hue = o._hue; _saturation = o._saturation; _value = o._value;
            _hsvSet = o._hsvSet;
            // A fresh dictionary, so later wheel changes on either colour do not reach the other;
            // the stored values themselves are shared.
            _wheels = new Dictionary<string, object>(o._wheels, StringComparer.InvariantCultureIgnoreCase);
        }

        public object GetSubValue(string subName) {
            // Wheel names return the stored object, or null when that wheel has no selection.
            if (subName != null && subName.StartsWith(COLORWHEEL_SUB_NAME, StringComparison.InvariantCultureIgnoreCase)) {
                _wheels.TryGetValue(subName, out object w);
                return w;
            }
            // "color" in any case gives a System.Drawing.Color, not a LumosColor.
            if ("color".Equals(subName, StringComparison.InvariantCultureIgnoreCase)) return ColorValue;
            switch (parseComponent(subName)) {
                case EColorComponent.RED: return Red;
                case EColorComponent.GREEN: return Green;
                case EColorComponent.BLUE: return Blue;
                case EColorComponent.CYAN: return Cyan;
                case EColorComponent.MAGENTA: return Magenta;
                case EColorComponent.YELLOW: return Yellow;
                case EColorComponent.HUE: return Hue;
                case EColorComponent.SATURATION: return Saturation;
                default: return Value;
            }
        }

        public bool SetSubValue(string subName, object value) {
            if (subName != null && subName.StartsWith(COLORWHEEL_SUB_NAME, StringComparison.InvariantCultureIgnoreCase)) {
                // A null value clears the wheel selection; any other object is stored as it is.
                if (value == null) _wheels.Remove(subName);
                else _wheels[subName] = value;
                return true;
            }
            if ("color".Equals(subName, StringComparison.InvariantCultureIgnoreCase)) {
                // Accepts a LumosColor or a Color; any other value goes through the explicit
                // conversion from EnumColor.
                LumosColor c = value as LumosColor ?? (value is Color ? (LumosColor)(Color)value : (LumosColor)(value as EnumColor));
                if (c == null) return false;
                // The current wheel map is kept aside and put back, because copyFrom replaces it
                // with the source's wheels.
                var wheels = _wheels;
                copyFrom(c);
                _wheels = wheels;
                return true;
            }
            // The name is checked before the value, so an unknown name throws even when the value
            // is no number. A value that is no number for a valid name returns false and changes
            // nothing.
            EColorComponent comp = parseComponent(subName);
            if (!LumosTools.TryConvertToDouble(value, out double d)) return false;
            switch (comp) {
                case EColorComponent.RED: Red = d; break;
                case EColorComponent.GREEN: Green = d; break;
                case EColorComponent.BLUE: Blue = d; break;
                case EColorComponent.CYAN: Cyan = d; break;
                case EColorComponent.MAGENTA: Magenta = d; break;
                case EColorComponent.YELLOW: Yellow = d; break;
                case EColorComponent.HUE: Hue = d; break;
                case EColorComponent.SATURATION: Saturation = d; break;
                default: Value = d; break;
            }
            return true;
        }

        private static EColorComponent parseComponent(string subName) {
            EColorComponent c = EColorComponent.UNKNOWN;
            // Enum.TryParse also accepts numeric text such as "2", so the letter check keeps
            // numbers from selecting a component. Null, empty and UNKNOWN names throw as well.
            if (string.IsNullOrEmpty(subName) || !char.IsLetter(subName[0]) || !Enum.TryParse(subName, true, out c) || c == EColorComponent.UNKNOWN)
                throw new ArgumentException("Unknown sub-value of a colour: " + subName, nameof(subName));
            return c;
        }

        public ILumosValue Clone() {
            LumosColor c = new LumosColor();
            c.copyFrom(this);
            return c;
        }

        /// <summary>
        /// A new colour is black, in RGB form, with no wheel selections.
        /// </summary>
        public ILumosValue New() => new LumosColor();
        #endregion

        #region IResourceSerializerSupport
        void IResourceSerializerSupport.BeforeSerialization() {
        }

        void IResourceSerializerSupport.AfterDeserialization() {
        }

        bool IResourceSerializerSupport.WriteToManagedTree(ManagedTreeItem item) {
            // The flag is written first and only the active field group follows, so the inactive
            // numbers are not saved.
            item.setValue("IsHSV", _hsvSet);
            if (_hsvSet) {
                item.setValue("Hue", _hue);
                item.setValue("Saturation", _saturation);
                item.setValue("Value", _value);
            } else {
                item.setValue("Red", _red);
                item.setValue("Green", _green);
                item.setValue("Blue", _blue);
            }
            // Wheel entries are written under their own keys, which start with COLORWHEEL_SUB_NAME
            // and so are found again when reading.
            foreach (var w in _wheels)
                item.setValue(w.Key, w.Value);
            return true;
        }

        void IResourceSerializerSupport.ReadFromManagedTree(ManagedTreeItem item) {
            bool hsvSet = item.getValue<bool>("IsHSV");
            string[] names = hsvSet ? new[] { "Hue", "Saturation", "Value" } : new[] { "Red", "Green", "Blue" };
            // All three numbers are checked before anything is assigned, so a missing one throws
            // ItemLoadException and leaves the colour unchanged.
            foreach (string n in names)
                if (!item.hasValue<double>(n)) throw ItemLoadException.UnableToLoad(n, "LumosColor");

            _hsvSet = hsvSet;
            if (hsvSet) {
                _hue = item.getValue<double>("Hue");
                _saturation = item.getValue<double>("Saturation");
                _value = item.getValue<double>("Value");
            } else {
                _red = item.getValue<double>("Red");
                _green = item.getValue<double>("Green");
                _blue = item.getValue<double>("Blue");
            }
            // Earlier selections are dropped; only attributes whose names start with the wheel
            // prefix, in any case, are read back.
            _wheels.Clear();
            foreach (var a in item.Attributes.Where(a => a.Left.StartsWith(COLORWHEEL_SUB_NAME, StringComparison.InvariantCultureIgnoreCase)))
                _wheels[a.Left] = a.Right;
        }
        #endregion
    }
}
