/// <summary>
/// Payload kind a Pointer sends: m_string sends text_message, m_float sends float_message.
/// </summary>
public enum types_message {none, m_string, m_int, m_float, m_object, m_transform}
