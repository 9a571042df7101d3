/// <summary>
/// The twelve labors; LaborBehavior picks its title from this.
/// </summary>
public enum LaborName { lion, hydra, hind, boar, river, bird, bull, mare, queen, sun, sky, hound }
