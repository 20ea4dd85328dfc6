// Stand-in for the vehicle kit's BikeControl (a bike's dashboard values), written from the game's callers.

public class BikeControl : VehicleGauges {
}
