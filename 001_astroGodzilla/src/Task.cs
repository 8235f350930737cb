using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace astroGodzilla {
  /// <summary>
  /// Класс задания для цели.
  /// </summary>
  public class Task {
    /// <summary>
    /// Количество кадров
    /// </summary>
    private int count;
    /// <summary>
    /// Экспозиция, с
    /// </summary>
    private int exposure;
    /// <summary>
    /// Флаг диффузии.
    /// </summary>
    private bool dither;
    /// <summary>
    /// Фильтр (L, R, G, B, I, C)
    /// </summary>
    private string filter;
    /// <summary>
    /// Биннинг
    /// </summary>
    private int bin;
    /// <summary>
    /// Задание выполнено
    /// </summary>
    private bool completed;
    public Task() { }
    /// <summary>
    /// Конструктор класса с заданием всех параметров
    /// </summary>
    /// <param name="_count">Количество кадров</param>
    /// <param name="_dither">Флаг диффузии</param>
    /// <param name="_exposure">Экспозиция</param>
    /// <param name="_filter">Фильтр</param>
    /// <param name="_bin">Биннинг</param>
    public Task(int _count, bool _dither, int _exposure, string _filter, int _bin) {
      count = _count;
      dither = _dither;
      exposure = _exposure;
      filter = _filter;
      bin = _bin;
    }
    /// <summary>
    /// Конструктор объекта из строки
    /// </summary>
    /// <param name="line"></param>
    public Task(string line) {
      // Matches forms like "-10x300L2": optional "-" for completed, frame count, "x" for dithering
      // or "_" for none, exposure, one filter character, one bin digit.
      Regex pattern = new Regex(@"([-]{0,1})(\d+)([x_])(\d+)(.)(\d)", RegexOptions.IgnoreCase);
      Match res = pattern.Match(line);
      // On no match every field keeps its default, so count stays 0 and parseTasks drops the
      // entry.
      if (res.Success) {
        this.completed = res.Groups[1].ToString() == "-";
        this.count = Convert.ToInt32(res.Groups[2].ToString());
        // Group 3 is "x" or "_"; IgnoreCase lets "X" match, and it dithers too.
        this.dither = res.Groups[3].ToString().ToLower() == "x";
        this.exposure = Convert.ToInt32(res.Groups[4].ToString());
        // Filter is exactly one character of any kind, so "Ha" cannot be written; the bin must be
        // a single digit.
        this.filter = res.Groups[5].ToString();
        this.bin = Convert.ToInt32(res.Groups[6].ToString());
      }
    }
    /// <summary>
    /// Декодирование списка заданий
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static List<Task> parseTasks(string input) {
      // Entries are comma separated, the same separator ToString(format) and Target.ToString use
      // when joining.
      string[] ln = input.Split(',');
      List<Task> tasks = new List<Task>();
      for (int i = 0; i < ln.Length; i++) {
        Task tk = new Task(ln[i]);
        // Entries with zero frames or no match are dropped; the null check never fails since a
        // constructor result is never null.
        if (tk != null && tk.getCount() > 0) tasks.Add(tk);
      }
      return tasks;
    }
    /// <summary>
    /// Возвращает количество кадров
    /// </summary>
    /// <returns></returns>
    public int getCount() { return this.count; }
    /// <summary>
    /// Задает количество кадров для задания
    /// </summary>
    /// <param name="_count"></param>
    public void setCount(int _count) { this.count = _count; }
    /// <summary>
    /// Возвращает флаг диффузии
    /// </summary>
    /// <returns></returns>
    public bool getDither() { return this.dither; }
    /// <summary>
    /// Задает флаг диффузии
    /// </summary>
    /// <param name="_dither"></param>
    public void setDither(bool _dither) { this.dither = _dither; }
    /// <summary>
    /// Возвращает экспозицию
    /// </summary>
    /// <returns></returns>
    public int getExposure() { return this.exposure; }
    /// <summary>
    /// Задает экспозицию
    /// </summary>
    /// <param name="_exposure"></param>
    public void setExposure(int _exposure) { this.exposure = _exposure; }
    /// <summary>
    /// Возвращает фильтр
    /// </summary>
    /// <returns></returns>
    public string getFilter() { return this.filter; }
    /// <summary>
    /// Задает фильтр
    /// </summary>
    /// <param name="_filter"></param>
    public void setFilter(string _filter) { this.filter = _filter; }
    /// <summary>
    /// Возвращает бннинг
    /// </summary>
    /// <returns></returns>
    public int getBin() { return this.bin; }
    /// <summary>
    /// Задает биннинг
    /// </summary>
    /// <param name="_bin"></param>
    public void setBin(int _bin) { this.bin = _bin; }
    public bool isCompleted() { return this.completed; }
    public void setCompleted(bool _completed) { this.completed = _completed; }
    public override string ToString() {
      // Inverse of the string constructor, so "-10x300L2" round-trips while completed, count 10,
      // dithered, 300 s, filter L, bin 2.
      return (completed?"-":"")+count + (dither ? "x" : "_") + exposure + filter + bin;
    }
  }
}
