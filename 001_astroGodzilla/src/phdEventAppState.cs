namespace phd2simple
{
    /// <summary>
    /// PHD2's AppState event: the application's state by its PHD2 name.
    /// </summary>
    public class phdEventAppState
    {
        public string State;

        /// <summary>
        /// The state's name for the window.
        /// </summary>
        public string StateName()
        {
            switch (State)
            {
                case "Stopped": return "Остановлен";
                case "Selected": return "Звезда выбрана";
                case "Calibrating": return "Калибровка";
                case "Guiding": return "Гидирует";
                case "LostLock": return "Звезда потеряна";
                case "Paused": return "Пауза";
                case "Looping": return "Циклическая съёмка";
                default: return "N/A";
            }
        }
    }
}
