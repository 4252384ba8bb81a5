/*
 * A part of a building that breaks on its own: swap (from Building) shows its wreck.
 */
public class buildingSection : Building {
}
