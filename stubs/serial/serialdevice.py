#!/usr/bin/env python3
# Stands in for the serial devices the program reads: the Papouch TM thermometer and the NMEA GPS receiver.
# Makes a pty and links it in the working folder under the port name the program opens (Mono opens "COM3"
# as a path), then sends what the device would send:
#   serialdevice.py thermometer COM21 21.3     a reading line "+021.3C" + CR for every line the program reads
#                                              (a pty carries no DTR, so one line always waits to be read)
#   serialdevice.py gps COM24 55.6761 12.5683  a $GPRMC sentence once a second (4800 baud NMEA rate) for
#                                              latitude/longitude in degrees
# The program needs modemlines.so preloaded to open a pty as a serial port. Runs until killed.
import fcntl, os, pty, signal, struct, sys, termios, time, tty


def reading(temperature):
    return "%+06.1fC\r" % temperature


def gprmc(latitude, longitude, now):
    def degrees_minutes(value, width):
        degrees, minutes = divmod(abs(value) * 60, 60)
        return "%0*d%07.4f" % (width, degrees, minutes)
    body = "GPRMC,%s,A,%s,%s,%s,%s,0.0,0.0,%s,,,A" % (
        time.strftime("%H%M%S.00", now), degrees_minutes(latitude, 2), "N" if latitude >= 0 else "S",
        degrees_minutes(longitude, 3), "E" if longitude >= 0 else "W", time.strftime("%d%m%y", now))
    checksum = 0
    for character in body:
        checksum ^= ord(character)
    return "$%s*%02X\r\n" % (body, checksum)


def waiting(slave):
    return struct.unpack("i", fcntl.ioctl(slave, termios.FIONREAD, b"\0\0\0\0"))[0]


if __name__ == "__main__":
    kind, port = sys.argv[1], sys.argv[2]
    master, slave = pty.openpty()
    tty.setraw(slave)
    os.set_blocking(master, False)
    if os.path.lexists(port):
        os.remove(port)
    os.symlink(os.ttyname(slave), port)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    try:
        while True:
            if kind == "thermometer":
                if waiting(slave) == 0:
                    os.write(master, reading(float(sys.argv[3])).encode("ascii"))
                time.sleep(0.02)
            else:
                try:
                    os.write(master, gprmc(float(sys.argv[3]), float(sys.argv[4]), time.gmtime()).encode("ascii"))
                except BlockingIOError:
                    pass  # nobody reads: the receiver's sentences are lost, as on a real line
                time.sleep(1)
    except KeyboardInterrupt:
        pass
    finally:
        os.remove(port)
