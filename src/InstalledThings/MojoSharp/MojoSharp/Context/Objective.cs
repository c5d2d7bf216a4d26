namespace MojoSharp.Context
{
    public class Objective
    {
        public string Name { get; }

        public int GoalValue { get; private set; }

        public int CurrentValue { get; private set; }

        public Objective(string name, int goalValue)
        {
            Name = name;
            CurrentValue = 0;
            GoalValue = goalValue;
        }

        /// <summary>
        /// Increase the current value by 1
        /// </summary>
        public void Increase()
        {
            CurrentValue++;
        }

        /// <summary>
        /// Decrease the current value by 1
        /// </summary>
        public void Decrease()
        {
            CurrentValue--;
        }

        /// <summary>
        /// Returns true if the objective is accomplished
        /// </summary>
        public bool Accomplished()
        {
            return CurrentValue >= GoalValue;
        }

        public float AccomplishPercentage()
        {
            return CurrentValue / (float)GoalValue * 100;
        }

        /// <summary>
        /// Gets the objective values in the form "objective: currentValue/goalValue (accomplishedPercentage)"
        /// </summary>
        public override string ToString()
        {
            return $"{Name}: {CurrentValue}/{GoalValue} ({AccomplishPercentage()})";
        }
    }
}
