// значение - 1 = индекс в Room_customizer.rooms
public enum Type_apartment_room {bedroom = 1}
