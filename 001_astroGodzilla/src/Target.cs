using ASCOM.Astrometry.Transform;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace astroGodzilla {
  /// <summary>
  /// Класс цели для съемки.
  /// </summary>
  public class Target {
    /// <summary>
    /// Название цели
    /// </summary>
    private string name;
    private string note;
    /// <summary>
    /// Прямое восхождение (deg)
    /// </summary>
    private double ra;
    /// <summary>
    /// Склонение (deg)
    /// </summary>
    private double dec;
    private List<Task> tasks;
    /// <summary>
    /// Конструктор класса без параметров
    /// </summary>
    public Target() { }
    /// <summary>
    /// Конструктор класса с заданием координат
    /// </summary>
    public Target(double _ra, double _dec) {
      // Coordinates are in degrees; name, note and tasks stay null here.
      ra = _ra;
      dec = _dec;
    }
    /// <summary>
    /// Конструктор класса с заданием всех параметров
    /// </summary>
    /// <param name="_name">Имя цели</param>
    /// <param name="_ra">Прямое восхождение (deg)</param>
    /// <param name="_dec">Склонение (deg)</param>
    /// <param name="_tasks">Задания для цели</param>
    public Target(string _name, string _note, double _ra, double _dec, List<Task> _tasks) {
      name = _name;
      note = _note;
      ra = _ra;
      dec = _dec;
      tasks = _tasks;
    }
    /// <summary>
    /// Возвращает имя цели
    /// </summary>
    /// <returns></returns>
    public string getName() { return this.name; }
    /// <summary>
    /// Устанавливает имя цели
    /// </summary>
    /// <param name="_name"></param>
    public void setName(string _name) { this.name = _name; }
    public string getNote() { return this.note; }
    public void setNote(string _note) { this.note = _note; }
    /// <summary>
    /// Возвращает прямое восхождение
    /// </summary>
    /// <returns></returns>
    public double getRa() { return this.ra; }
    /// <summary>
    /// Задает прямое восхождение (deg)
    /// </summary>
    /// <param name="_ra"></param>
    public void setRa(double _ra) { this.ra = _ra; }
    /// <summary>
    /// Возвращает склонение
    /// </summary>
    /// <returns></returns>
    public double getDec() { return this.dec; }
    /// <summary>
    /// Задает склонение (deg)
    /// </summary>
    /// <param name="_dec"></param>
    public void setDec(double _dec) { this.dec = _dec; }
    /// <summary>
    /// Задания для цели
    /// </summary>
    public List<Task> getTasks() { return this.tasks; }
    /// <summary>
    /// Задание списка заданий для цели
    /// </summary>
    /// <param name="_tasks"></param>
    public void setTasks(List<Task> _tasks) { this.tasks = _tasks; }
    /// <summary>
    /// Возвращает первое незавершенное задание цели.
    /// </summary>
    /// <returns></returns>
    public Task getFirstTask() {
      // Tasks run in list order; a completed task earlier in the list is skipped, not removed.
      // Throws if tasks was never set.
      for (int i = 0; i <tasks.Count; i++)
      {
        if (!tasks[i].isCompleted()) return tasks[i];
       }
      // Null means every task is completed or the list is empty.
      return null;
    }
    /// <summary>
    /// Возвращает строковое представление цели
    /// </summary>
    /// <returns></returns>
    public override string ToString() {
      // Requires tasks to be set; the parameterless and coordinate constructors leave it null.
      List<string> lt = new List<string>();
      for (int i = 0; i < tasks.Count; i++) lt.Add(tasks[i].ToString());
      return name+" ("+ra+", "+dec+"): "+ string.Join(",", lt);
    }
    public string ToString(string format) {
      switch (format) {
        case "src": List<string> lt = new List<string>();
          for (int i = 0; i < tasks.Count; i++) lt.Add(tasks[i].ToString());
          // Fixed-width columns: name 32, ra 10, dec 10, note 32, then the task list joined by
          // commas, matching the form parseTasks reads back.
          return string.Format("{0,-32}{1,-10}{2,-10}{3,-32}{4}",name, ra, dec,note, string.Join(",", lt));
        default: return ToString();
      }
    }
    /// <summary>
    /// Координаты цели на текущий момент
    /// </summary>
    /// <returns></returns>
    public Target jNow() {
      // The returned Target holds only the converted coordinates; name, note and tasks stay unset,
      // so calling ToString or getFirstTask on it fails on the null task list.
      Target t = new Target();
      Transform tr = new Transform();
      tr.SiteElevation = Globals.god.telescope.SiteElevation;
      tr.SiteLatitude = Globals.god.telescope.SiteLatitude;
      tr.SiteLongitude = Globals.god.telescope.SiteLongitude;
      // Site temperature is fixed at zero rather than read from the telescope.
      tr.SiteTemperature = 0;
      // SetJ2000 takes right ascension in hours, so the stored degrees are divided by 15 (360/24);
      // for example 180 deg becomes 12 h.
      tr.SetJ2000(ra / 360 * 24, dec);
      // The topocentric result comes back in hours and is scaled back to degrees, so the returned
      // Target keeps the same units as this one.
      t.setRa(tr.RATopocentric / 24 * 360);
      t.setDec(tr.DECTopocentric);
      return t;
    }
  }
}
