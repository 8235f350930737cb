/*
 * Loads tune.ini once, at construction, and answers lookups by section and key. Each getter
 * returns null when the file failed to load, the key is absent or the value will not convert. The
 * overloads with a third argument return that argument instead of null.
 */
using IniParser;
using IniParser.Model;
using System;

namespace astroGodzilla {
  /// <summary>
  /// Класс настроек.
  /// </summary>
  public class Tune {

    IniData ini = null;
    public Tune() {
      try {
        FileIniDataParser parser = new FileIniDataParser();
        // The file name is appended directly, so Globals.path must already end with a separator;
        // on failure ini stays null and the error is only logged.
        ini = parser.ReadFile(Globals.path+"tune.ini");
      } catch (Exception e) { Globals.log(Globals.LOG_INFO, "Ошибка чтения tune.ini: " + e.Message); }
    }
    public string get(string section, string key) {
      try {
        // A null ini throws here, and the empty catch turns any exception into a null result.
        if (ini.Sections[section].ContainsKey(key)) {
          return ini[section][key];
        }
      } catch { }
      return null;
      }
    public string get(string section, string key, string value) {
      string val = get(section, key);
      return val == null ? value : val;
      }
    public int? getInt32(string section, string key) {
      try {
        if (ini.Sections[section].ContainsKey(key)) {
          return Convert.ToInt32(ini[section][key]);
          }
        } catch { return null; }
      return null;
      }

    public int getInt32(string section, string key, int value) {
      int? val = getInt32(section, key);
      return val == null ? value : (int)val;
      }

    public double? getDouble(string section, string key) {
      try {
        if (ini.Sections[section].ContainsKey(key)) {
          return Convert.ToDouble(ini[section][key]);
          }
        } catch { return null; }
      return null;
    }
    public double getDouble(string section, string key, double value) {
      double? val = getDouble(section, key);
      return val == null ? value : (double)val;
    }

  }
}
