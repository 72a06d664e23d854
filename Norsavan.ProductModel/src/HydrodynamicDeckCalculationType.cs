namespace Norsavan.ProductModel
{
    /// <summary>
    /// Controls the manner in which submerged portions of the superstructure and decks
    /// are handled by the hydrodynamics algorithm.
    /// </summary>
    public enum HydrodynamicDeckCalculationType : int
    {
        /// <summary>
        /// The hydrodynamic results are not modified in any way. This is the default 
        /// method for all State Based and Strip Theory.
        /// </summary>
        NoModification,
        
        /// <summary>
        /// The zero pressure upper boundary condition is extended to surfaces on the
        /// superstructure and decks that are emergent. In this way the analysis actually
        /// looks for points different than the equal point over the beam of the damaged
        /// compartment. This is the new default for <see cref="DamageCases">DamageCases</see>.
        /// </summary>
        DeckEdgeLimit,
        
        /// <summary>
        /// All wetted panels on the decks and superstructure that remain above the intact
        /// waterline are removed. This typically forces the hydrodynamic methods to evaluate
        /// salients of the deck (i.e. edges on the side deck) and not the super-deck width of the
        /// damaged compartment. This was the old default for <see cref="DamageCases">DamageCases</see>
        /// and will likely be removed in the next major release of Norsavan.
        /// </summary>
        RemoveDeckPanels,

        /// <summary>
        /// The name the callers use for NoModification: the exterior deck edges do not move the waterline ends.
        /// </summary>
        DoNotUseExteriorDeck = NoModification
    }
}
